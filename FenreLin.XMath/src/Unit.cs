namespace FenreLin.XMath
{
    /// <summary>
    /// Alap Csomag a méréyekhez érték objektemhez képest létezik
    /// </summary>
    public class Unit
    {
    }
}
