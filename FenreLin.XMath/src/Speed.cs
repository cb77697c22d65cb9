/*
 * Defines rotational speed, stored as turns per second, and linear speed, stored as metres per
 * second; each converts incoming units in Set. The operators tie speed, angle or distance, and
 * time together: speed times time gives a Rotation or Distance, and angle or distance divided by
 * speed gives an OzTime. ToStepPerSec turns either speed into a step rate from a step size per
 * turn or per millimetre.
 */
using System;

namespace FenreLin.XMath
{
    public class RotationalSpeed : Speed
    {
        public RotationalSpeed()
        {
        }

        public RotationalSpeed(double val, RotationalSpeedUnit.Name unit)
        {
            Set(val, unit);
        }

        public RotationalSpeed(Rotation r, OzTime t)
        {
            // The absolute value keeps the speed unsigned, so 2 turns in 4 seconds, or -2 turns in
            // 4 seconds, both store 0.5.
            Value = Math.Abs(r.ToTurn()/t.ToSecond());
        }

        public void Set(double val, RotationalSpeedUnit.Name unit)
        {
            RotationUnit.Name from = RotationalSpeedUnit.getRotationUnitName(unit);
            TimeUnit.Name to = RotationalSpeedUnit.getTimeUnitName(unit);

            // The value is converted to turns first, then divided by the seconds in one time unit:
            // 60 turns per minute becomes 60 / 60 = 1 turn per second.
            val = RotationUnit.Convert(from, RotationUnit.Name.Turn, val);

            _val = val/TimeUnit.Convert(to, TimeUnit.Name.Second, 1);
        }

        public double ToStepPerSec(double degreesofstep = 1.8)
        {
            // Steps per turn is 360 / degreesofstep, which is 200 for the default 1.8, so 1 turn
            // per second gives 200 steps per second.
            return _val*(360/degreesofstep);
        }

        public static Rotation operator *(RotationalSpeed speed, OzTime t)
        {
            // t.Value is the time in seconds and Value the speed in turns per second, so their
            // product is a count of turns.
            return Rotation.Turn(t.Value*speed.Value);
        }

        public static Rotation operator *(OzTime t, RotationalSpeed speed)
        {
            return Rotation.Turn(t.Value*speed.Value);
        }

        public static OzTime operator /(Rotation r, RotationalSpeed s)
        {
            // Math.Abs drops the sign of the rotation, so the resulting time is never negative.
            return OzTime.Second(Math.Abs(r.ToTurn()/s.Value));
        }

        public override string ToString()
        {
            return Value.ToString("N2") + "turn/sec";
        }
    }

    public class LinearSpeed : Speed
    {
        public LinearSpeed()
        {
        }

        public LinearSpeed(double val, DistanceUnit.Name dunit, TimeUnit.Name tunit)
        {
            Set(val, dunit, tunit);
        }

        public LinearSpeed(double val, LinearSpeedUnit.Name unit)
        {
            Set(val, unit);
        }

        public void Set(double val, LinearSpeedUnit.Name unit)
        {
            Set(val, LinearSpeedUnit.GetDistanceUnitName(unit), LinearSpeedUnit.GetTimeUnitName(unit));
        }

        public void Set(double val, DistanceUnit.Name distanceUnitName, TimeUnit.Name timeUnitName)
        {
            // változó konvertálása méterre és másodpercre
            val = DistanceUnit.Convert(distanceUnitName, DistanceUnit.Name.Meter, val);
            // Dividing by the seconds in one time unit turns a per-unit rate into a per-second
            // rate: 120 m per minute becomes 120 / 60 = 2 m/s.
            _val = val/TimeUnit.Convert(timeUnitName, TimeUnit.Name.Second, 1.0);
        }

        public double Get(LinearSpeedUnit.Name unit)
        {
            var du = LinearSpeedUnit.GetDistanceUnitName(unit);
            TimeUnit.Name tu = LinearSpeedUnit.GetTimeUnitName(unit);

            // Reverses Set: the metres go to the target distance unit, then the value is divided
            // by one second expressed in the target time unit, so 2 m/s per minute becomes 2 / (1
            // / 60) = 120.
            double val = DistanceUnit.Convert(DistanceUnit.Name.Meter, du, _val);
            val /= TimeUnit.Convert(TimeUnit.Name.Second, tu, 1.0);

            return val;
        }

        public OzTime GetTime(Distance distance)
        {
            return OzTime.Second(distance.Value/_val);
        }

        public static OzTime operator /(Distance d, LinearSpeed s) // a távolság és a sebesség hanyadosa legyen idő
        {
            return OzTime.Second(d.ToMeter()/s.Value);
        }

        // Sebesség és szám szorzata
        public static LinearSpeed operator *(LinearSpeed x, double y)
        {
            // The scaled value is passed as metres per second, so it stays in the stored unit.
            return new LinearSpeed(x.Value*y, LinearSpeedUnit.Name.MeterPerSec);
        }

        public static Distance operator *(LinearSpeed speed, OzTime t)
        {
            return Distance.Meter(t.Value*speed.Value);
        }

        public static Distance operator *(OzTime t, LinearSpeed speed)
        {
            return Distance.Meter(t.Value*speed.Value);
        }

        public double ToStepPerSec(double stepsPerMillimeter = 2)
        {
            // The factor 1000 converts metres to millimetres: 0.05 m/s at 2 steps per mm gives 100
            // steps per second.
            return (stepsPerMillimeter*_val)*1000;
        }

        public static LinearSpeed Zero
        {
            // Each access builds a new instance, so a change to one Zero can't reach another.
            get { return new LinearSpeed(); }
        }

        public override string ToString()
        {
            return Value.ToString("N2") + "m/sec";
        }
    }

    // Ezután következnek a mértékegységek

    public class SpeedUnit : Unit
    {
        public enum Name
        {
            Hz
        }

        public Unit _ChangeUnit { get; set; }
        public TimeUnit.Name _TimeUnit = TimeUnit.Name.Second;
    }
}
