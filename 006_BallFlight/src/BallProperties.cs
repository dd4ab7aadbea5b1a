/*
 * Holds the size, mass and curve-fit coefficients that the flight model uses for one kind of ball,
 * and builds preset instances from a BallType. CreateForBallType returns a new object on every
 * call, filled from a per-type set of constants, so a caller may change its properties without
 * touching other instances. BallTrajectory reads every value through Properties(). Diameter and
 * Mass go into areas, unit conversions and the spin-decay exponent, the Drag values into
 * ComputeDragCoefficient, the Lift values into ComputeLiftCoefficient, and SpinFactor into the
 * spin-decay time constant in Derivatives.
 */
using FSS;

namespace BallFlight
{
    /// <summary>
    /// Plain mutable holder with no validation: the setters store any double, including zero or
    /// negative values.
    /// </summary>
    internal class BallProperties
    {
        /// <summary>
        /// Diameter in meters. BallTrajectory multiplies it by FeetPerMeter to get feet and halves
        /// it for the radius used in spin decay, spin ratio and moment of inertia.
        /// </summary>
        private double diameter;

        /// <summary>
        /// Mass in kilograms. BallTrajectory converts it to pounds with 2.20462, so 0.04592619 kg
        /// becomes about 0.10125 lb, and uses it unconverted in the roll model's forces and moment
        /// of inertia.
        /// </summary>
        private double mass;

        /// <summary>
        /// Constant term of the drag fit Cd = (DragConstant − DragReynoldsCoefficient·L² +
        /// DragPowerCoefficient·S^DragPowerExponent + DragLogCoefficient·ln S)·DragScale, where S
        /// is the spin ratio and L is the log of d·v/ν·10⁻⁵.
        /// </summary>
        private double dragConstant;

        /// <summary>
        /// Weights L², so a larger value lowers Cd as that log moves away from zero in either
        /// direction.
        /// </summary>
        private double dragReynoldsCoefficient;

        /// <summary>
        /// Together with DragPowerExponent this gives the term
        /// DragPowerCoefficient·S^DragPowerExponent. With the consumer golf values at S = 0.2 it is
        /// 0.03225·0.2^2.5 ≈ 0.000577.
        /// </summary>
        private double dragPowerCoefficient;

        private double dragPowerExponent;

        /// <summary>
        /// Multiplies ln S. Because ln S is negative below S = 1, a positive value lowers Cd at low
        /// spin ratios.
        /// </summary>
        private double dragLogCoefficient;

        /// <summary>
        /// Final multiplier applied to the whole bracketed drag sum.
        /// </summary>
        private double dragScale;

        /// <summary>
        /// Final multiplier on the lift fit Cl = LiftScale·(LiftBase − LiftLogCoefficient·S·ln S +
        /// LiftQuadraticCoefficient·S²).
        /// </summary>
        private double liftScale;

        private double liftBase;

        private double liftLogCoefficient;

        /// <summary>
        /// Worked with the consumer golf values at S = 0.2: 0.073029 + 0.6312·0.2·1.6094 +
        /// 0.3963·0.04 ≈ 0.2921. Multiplied by LiftScale 1.02, this gives Cl ≈ 0.298.
        /// </summary>
        private double liftQuadraticCoefficient;

        /// <summary>
        /// Passed to RungeKuttaStep as spinDecay and used as the time constant in
        /// exp(−t/SpinFactor). With 20.0 the spin ratio keeps about 78% after 5 s, and with 2.73
        /// about 16%.
        /// </summary>
        private double spinFactor;

        public double Diameter
        {
            get { return diameter; }
            set { diameter = value; }
        }

        public double Mass
        {
            get { return mass; }
            set { mass = value; }
        }

        public double DragConstant
        {
            get { return dragConstant; }
            set { dragConstant = value; }
        }

        public double DragReynoldsCoefficient
        {
            get { return dragReynoldsCoefficient; }
            set { dragReynoldsCoefficient = value; }
        }

        public double DragPowerCoefficient
        {
            get { return dragPowerCoefficient; }
            set { dragPowerCoefficient = value; }
        }

        public double DragPowerExponent
        {
            get { return dragPowerExponent; }
            set { dragPowerExponent = value; }
        }

        public double DragLogCoefficient
        {
            get { return dragLogCoefficient; }
            set { dragLogCoefficient = value; }
        }

        public double DragScale
        {
            get { return dragScale; }
            set { dragScale = value; }
        }

        public double LiftScale
        {
            get { return liftScale; }
            set { liftScale = value; }
        }

        public double LiftBase
        {
            get { return liftBase; }
            set { liftBase = value; }
        }

        public double LiftLogCoefficient
        {
            get { return liftLogCoefficient; }
            set { liftLogCoefficient = value; }
        }

        public double LiftQuadraticCoefficient
        {
            get { return liftQuadraticCoefficient; }
            set { liftQuadraticCoefficient = value; }
        }

        public double SpinFactor
        {
            get { return spinFactor; }
            set { spinFactor = value; }
        }

        /// <summary>
        /// The default argument and any value not matched below both take the consumer golf ball
        /// branch, because default shares its block. Each branch builds and returns a fresh object.
        /// </summary>
        public static BallProperties CreateForBallType(BallType ballType = BallType.ConsumerGradeGolfball)
        {
            switch (ballType)
            {
                case BallType.ConsumerGradeGolfball:
                default:
                    {
                        BallProperties properties = new BallProperties();
                        properties.Diameter = 0.042672;
                        properties.Mass = 0.04592619;
                        properties.DragConstant = 0.49071;
                        properties.DragReynoldsCoefficient = 0.1208;
                        properties.DragPowerCoefficient = 0.03225;
                        properties.DragPowerExponent = 2.5;
                        properties.DragLogCoefficient = 0.1134;
                        properties.DragScale = 0.92;
                        properties.LiftScale = 1.02;
                        properties.LiftBase = 0.073029;
                        properties.LiftLogCoefficient = 0.6312;
                        properties.LiftQuadraticCoefficient = 0.3963;
                        properties.SpinFactor = 20.0;
                        return properties;
                    }
                // Uses the same diameter and mass as the consumer golf ball; only the aerodynamic
                // fit differs.
                case BallType.RangeShortFlightGolfball:
                    {
                        BallProperties properties = new BallProperties();
                        properties.Diameter = 0.042672;
                        properties.Mass = 0.04592619;
                        properties.DragConstant = 0.340693881156895;
                        properties.DragReynoldsCoefficient = 0.0455582210901875;
                        properties.DragPowerCoefficient = 0.0428486574291343;
                        properties.DragPowerExponent = 0.857927454279768;
                        properties.DragLogCoefficient = 0.0888921613101476;
                        properties.DragScale = 1.37107558233353;
                        properties.LiftScale = 1.51690594751715;
                        properties.LiftBase = 0.0410049761644441;
                        properties.LiftLogCoefficient = 0.48913341917657;
                        properties.LiftQuadraticCoefficient = 0.281324624723394;
                        properties.SpinFactor = 2.7312409261226;
                        return properties;
                    }
                // The soccer sizes differ in diameter and mass as well as in their fitted
                // coefficients.
                case BallType.SoccerBall3:
                    {
                        BallProperties properties = new BallProperties();
                        properties.Diameter = 0.1821;
                        properties.Mass = 0.3;
                        properties.DragConstant = 0.413374008750983;
                        properties.DragReynoldsCoefficient = 0.0919086130591666;
                        properties.DragPowerCoefficient = 1.35794958843853;
                        properties.DragPowerExponent = 6.23169169099087;
                        properties.DragLogCoefficient = 0.0864279392056292;
                        properties.DragScale = 1.34381853304264;
                        properties.LiftScale = 1.25932586922526;
                        properties.LiftBase = 0.0493073896575579;
                        properties.LiftLogCoefficient = 0.383795225529718;
                        properties.LiftQuadraticCoefficient = 0.670874243455125;
                        properties.SpinFactor = 0.584353634618872;
                        return properties;
                    }
                case BallType.SoccerBall4:
                    {
                        BallProperties properties = new BallProperties();
                        properties.Diameter = 0.21;
                        properties.Mass = 0.39;
                        properties.DragConstant = 0.364887462105645;
                        properties.DragReynoldsCoefficient = 0.0455582210901875;
                        properties.DragPowerCoefficient = 0.0464524479767662;
                        properties.DragPowerExponent = 0.904619133400392;
                        properties.DragLogCoefficient = 0.0966072841661363;
                        properties.DragScale = 0.946582182959203;
                        properties.LiftScale = 1.09600435300415;
                        properties.LiftBase = 0.0396611358041725;
                        properties.LiftLogCoefficient = 0.324461279077888;
                        properties.LiftQuadraticCoefficient = 0.184931639403669;
                        properties.SpinFactor = 3.1379369574777;
                        return properties;
                    }
                case BallType.SoccerBall5:
                    {
                        BallProperties properties = new BallProperties();
                        properties.Diameter = 0.2184;
                        properties.Mass = 0.41;
                        properties.DragConstant = 0.258183561144979;
                        properties.DragReynoldsCoefficient = 0.0390541028407271;
                        properties.DragPowerCoefficient = 0.0376140698852788;
                        properties.DragPowerExponent = 0.857927454279768;
                        properties.DragLogCoefficient = 0.0456957931074908;
                        properties.DragScale = 1.47736398537894;
                        properties.LiftScale = 1.09554364432855;
                        properties.LiftBase = 0.0144036469133703;
                        properties.LiftLogCoefficient = 0.544838992832912;
                        properties.LiftQuadraticCoefficient = 0.0324701921317436;
                        properties.SpinFactor = 1.72912953384948;
                        return properties;
                    }
            }
        }
    }
}
