namespace FenreLin.XMath
{
    /// <summary>
    /// Pазвораиваем перечисление
    /// </summary>
    public class XLimitExtentended : XLimit
    {
        /// <summary>
        /// Возможние комбинации EXTENDED значений 
        /// </summary>

        public new enum Name
        {
            /// <summary>
            /// Min and Max have the same int values as in XLimit.Name, 0 and 1. Both and None
            /// extend past them.
            /// </summary>
            Min,
            Max,
            Both,
            None
        }
    }
    /// <summary>
    /// базовое перечисления определяющее координату лимита
    /// </summary>
    public class XLimit
    {
        /// <summary>
        /// базовое перечисление
        /// </summary>
        public enum Name
        {
            Min,
            Max
        }
        /// <summary>
        /// Only Max maps to Max. Min, Both and None all become Min.
        /// </summary>
        public static XLimit.Name FromExtended(XLimitExtentended.Name val)
        {
            if (val == XLimitExtentended.Name.Max) return XLimit.Name.Max;
            return XLimit.Name.Min;
        }
    }
}
