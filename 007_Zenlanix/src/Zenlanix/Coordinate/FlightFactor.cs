/*
 * Holds one snapshot of a ball's flight values (lift and drag coefficients, decayed spins,
 * velocity components, magnitude, unit direction, spin rate and rifle angle); Shot keeps these in
 * a float-keyed SortedDictionary alongside its trajectory points. The class only stores values and
 * computes nothing.
 */
namespace Zenlanix.Coordinate
{
    /// <summary>
    /// tから違算された飛距離に関する値
    /// </summary>
    public class FlightFactor
    {
        public float DecayedTotalSpin { get; set; }
        public float DecayedBackSpin { get; set; }
        public float DecayedSideSpin { get; set; }

        /// <summary>
        /// Cl and Cd are kept as double, and the constructor takes them as double, so they are not
        /// narrowed to float.
        /// </summary>
        public double Cl { get; set; }
        public double Cd { get; set; }

        public float VX_ms { get; set; }
        public float VY_ms { get; set; }
        public float VZ_ms { get; set; }

        /// <summary>
        /// Nothing here derives VMagnitute or the unit vector from VX_ms, VY_ms and VZ_ms, so
        /// keeping them consistent is the caller's job.
        /// </summary>
        public float VMagnitute { get; set; }

        public float unitVectorX { get; set; }
        public float unitVectorY { get; set; }
        public float unitVectorZ { get; set; }

        public float Spin_revminute { get; set; }
        public double RifleAngleDegree { get; set; }

        /// <summary>
        /// Leaves every value at zero, for filling through the settable properties.
        /// </summary>
        public FlightFactor() { }

        /// <summary>
        /// ボールの移動をベクトル単位で分解した結果をクラスに代入
        /// </summary>
        public FlightFactor(double cl, 
                            double cd,   
                            float decayedtotalspin, 
                            float decayedbackspin, 
                            float decayedsidespin,
                            float vx_ms,   
                            float vy_ms,   
                            float vz_ms,   
                            float vmagnitute,
                            float unitvectorx,   
                            float unitvectory,   
                            float unitvectorz,   
                            float spin_revminute,   
                            double rifle_angle_deg)
        {
            // Many parameters share the type float, so reordering them in a call compiles but
            // silently stores values in the wrong properties; DeepCopy depends on this exact
            // order.
            this.Cl = cl;
            this.Cd = cd;

            this.DecayedTotalSpin = decayedtotalspin;
            this.DecayedBackSpin = decayedbackspin;
            this.DecayedSideSpin = decayedsidespin;
            
            this.VX_ms = vx_ms;
            this.VY_ms = vy_ms;
            this.VZ_ms = vz_ms;
            this.VMagnitute = vmagnitute;

            this.unitVectorX = unitvectorx;
            this.unitVectorY = unitvectory;
            this.unitVectorZ = unitvectorz;
            this.Spin_revminute = spin_revminute;
            this.RifleAngleDegree = rifle_angle_deg;
        }

        /// <summary>
        /// 複製
        /// </summary>
        public FlightFactor Clone()
        {
            // Every property is a float or double, so this shallow copy already shares no state
            // with the original.
            return (FlightFactor)MemberwiseClone();
        }


        // Deep複製
        public FlightFactor DeepCopy()
        {
            // Gives the same result as Clone; a property added to the class must also go into the
            // constructor and this call, or copies will hold zero for it.
            return new FlightFactor(this.Cl,
                                    this.Cd,
                                    this.DecayedTotalSpin,
                                    this.DecayedBackSpin,
                                    this.DecayedSideSpin,
                                    this.VX_ms,
                                    this.VY_ms,
                                    this.VZ_ms,
                                    this.VMagnitute,
                                    this.unitVectorX,
                                    this.unitVectorY,
                                    this.unitVectorZ,
                                    this.Spin_revminute,
                                    this.RifleAngleDegree);
        }
    }

}
