using System;

using FenreLin.XMath;

namespace FenreLin.XMath
{
    /// <summary>
    /// Содержит информацию об измерении. Текущее значение и единица измерения.
    /// </summary>
    public class Measurement
    {
        public enum Status : int
        {
            Unspecified,
            Specified,
            Default,
            Max,
            Min
        }
        /// <summary>абстрактное имя юнита</summary>
        public Unit _Unit;
        /// <summary>
        /// Derived classes can write _val directly without changing State.
        /// </summary>
        protected double _val;

        /// <summary>
        /// числовое значения измерения
        /// </summary>
        public double Value
        {
            get { return _val; }
            set
            {
                // Any write through Value marks the measurement Specified, even writing 0.
                State = Status.Specified;
                _val = value;
            }
        }

        /// <summary>
        /// Конструктор без параметров 
        /// </summary>
        public Measurement()
        {
        }

        /// <summary>
        /// Статус объекта , указанно значение ил нет
        /// </summary>
        public Status State = Status.Unspecified;

        public void Set(double value)
        {
            Value = value;
        }

        /// <summary>
        /// Копировать значение в другой объект
        /// </summary>
        public virtual void CopyTo(Measurement newSet)
        {
            // Assigning Value marks the target Specified first. The next line then replaces that
            // with the source's state, so this order matters.
            newSet.Value = Value;
            newSet.State = State;
            newSet._Unit = _Unit;
        }

        /// <summary>
        /// Клонировать объект
        /// </summary>
        public virtual Measurement Fork()
        {
            Type t = this.GetType();

            try
            {
                // Needs a public parameterless constructor. Distance has none, so forking a
                // Distance logs a warning and returns a plain Measurement.
                var m = (Measurement)Activator.CreateInstance(t);
                CopyTo(m);

                return m;
            }
            catch (Exception e)
            {
                OzLogger.Log(XDMath.LogSource, LogLevel.Warning, "Could not fork " + t.Name + "'. " + e.Message);
            }

            var fallback = new Measurement();

            CopyTo(fallback);
            return fallback;
        }
        /// <summary> Значение равно нулю</summary>
        public bool IsZero()
        {
            // Absolute tolerance of 1e-6, wider than XM's 1e-10 for doubles.
            if (Math.Abs(Value) < 0.000001)
            {
                return true;
            }
            return false;
        }
    }
}
