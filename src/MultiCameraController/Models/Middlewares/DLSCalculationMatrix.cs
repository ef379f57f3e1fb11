/*
 * Holds sets of nineteen double weights and does element-by-element arithmetic and scalar checks
 * on them. WeightMatrix stores one weight per property, named after every combination of R, G and
 * B of length one to three. It offers in-place Add and Multiply, a Sum, a deep Clone and
 * comparisons against a single number. DLSCalculationMatrix groups three WeightMatrix objects
 * under RMatrix, GMatrix and BMatrix, and forwards Add, Multiply, Clone and the strict comparisons
 * to each. Because Add and Multiply change the receiver, callers that need the earlier values must
 * Clone first.
 */
namespace MultiCameraController.Models.Middlewares {
    /// <summary>
    /// Nineteen independent auto-properties; nothing here ties one weight to another, so any
    /// double, including negative or NaN, may be stored.
    /// </summary>
    public class WeightMatrix {
        /// <summary>
        /// Every weight starts at the same value, so new WeightMatrix(1).Sum() is 19; to give
        /// weights different starting values, use an object initializer, as Clone does.
        /// </summary>
        public WeightMatrix(double value = 0) {
            R = value;
            G = value;
            B = value;
            RR = value;
            RG = value;
            RB = value;
            GG = value;
            GB = value;
            BB = value;
            RRR = value;
            RRG = value;
            RRB = value;
            RGG = value;
            RGB = value;
            RBB = value;
            GGG = value;
            GGB = value;
            GBB = value;
            BBB = value;
        }

        public double R { get; set; }
        public double G { get; set; }
        public double B { get; set; }
        public double RR { get; set; }
        public double RG { get; set; }
        public double RB { get; set; }
        public double GG { get; set; }
        public double GB { get; set; }
        public double BB { get; set; }
        public double RRR { get; set; }
        public double RRG { get; set; }
        public double RRB { get; set; }
        public double RGG { get; set; }
        public double RGB { get; set; }
        public double RBB { get; set; }
        public double GGG { get; set; }
        public double GGB { get; set; }
        public double GBB { get; set; }
        public double BBB { get; set; }

        /// <summary>
        /// True only when every one of the nineteen weights is strictly below value; the first
        /// weight that is not ends the check with false. With all weights 1 except RGB = 3 and
        /// value 2, the result is false at RGB. A NaN weight never fails the test, since
        /// comparisons with NaN are false, and a NaN value makes the result true. A null weight
        /// throws NullReferenceException.
        /// </summary>
        public static bool operator <(WeightMatrix weight, double value) {
            if (weight.R >= value) {
                return false;
            }
            if (weight.G >= value) {
                return false;
            }
            if (weight.B >= value) {
                return false;
            }
            if (weight.RR >= value) {
                return false;
            }
            if (weight.RG >= value) {
                return false;
            }
            if (weight.RB >= value) {
                return false;
            }
            if (weight.GG >= value) {
                return false;
            }
            if (weight.GB >= value) {
                return false;
            }
            if (weight.BB >= value) {
                return false;
            }
            if (weight.RRR >= value) {
                return false;
            }
            if (weight.RRG >= value) {
                return false;
            }
            if (weight.RRB >= value) {
                return false;
            }
            if (weight.RGG >= value) {
                return false;
            }
            if (weight.RGB >= value) {
                return false;
            }
            if (weight.RBB >= value) {
                return false;
            }
            if (weight.GGG >= value) {
                return false;
            }
            if (weight.GGB >= value) {
                return false;
            }
            if (weight.GBB >= value) {
                return false;
            }
            if (weight.BBB >= value) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Mirror of operator &lt;: true only when all weights are strictly above value. It is not
        /// the negation of &lt;: with weights of 1 and 3 and value 2, both &lt; and &gt; are false.
        /// </summary>
        public static bool operator >(WeightMatrix weight, double value) {
            if (weight.R <= value) {
                return false;
            }
            if (weight.G <= value) {
                return false;
            }
            if (weight.B <= value) {
                return false;
            }
            if (weight.RR <= value) {
                return false;
            }
            if (weight.RG <= value) {
                return false;
            }
            if (weight.RB <= value) {
                return false;
            }
            if (weight.GG <= value) {
                return false;
            }
            if (weight.GB <= value) {
                return false;
            }
            if (weight.BB <= value) {
                return false;
            }
            if (weight.RRR <= value) {
                return false;
            }
            if (weight.RRG <= value) {
                return false;
            }
            if (weight.RRB <= value) {
                return false;
            }
            if (weight.RGG <= value) {
                return false;
            }
            if (weight.RGB <= value) {
                return false;
            }
            if (weight.RBB <= value) {
                return false;
            }
            if (weight.GGG <= value) {
                return false;
            }
            if (weight.GGB <= value) {
                return false;
            }
            if (weight.GBB <= value) {
                return false;
            }
            if (weight.BBB <= value) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True only when no weight exceeds value; C# requires &lt;= and &gt;= to be declared as a
        /// pair, as it does for &lt; and &gt;.
        /// </summary>
        public static bool operator <=(WeightMatrix weight, double value) {
            if (weight.R > value) {
                return false;
            }
            if (weight.G > value) {
                return false;
            }
            if (weight.B > value) {
                return false;
            }
            if (weight.RR > value) {
                return false;
            }
            if (weight.RG > value) {
                return false;
            }
            if (weight.RB > value) {
                return false;
            }
            if (weight.GG > value) {
                return false;
            }
            if (weight.GB > value) {
                return false;
            }
            if (weight.BB > value) {
                return false;
            }
            if (weight.RRR > value) {
                return false;
            }
            if (weight.RRG > value) {
                return false;
            }
            if (weight.RRB > value) {
                return false;
            }
            if (weight.RGG > value) {
                return false;
            }
            if (weight.RGB > value) {
                return false;
            }
            if (weight.RBB > value) {
                return false;
            }
            if (weight.GGG > value) {
                return false;
            }
            if (weight.GGB > value) {
                return false;
            }
            if (weight.GBB > value) {
                return false;
            }
            if (weight.BBB > value) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True only when no weight is below value, so a matrix built with new WeightMatrix(v)
        /// satisfies both &lt;= v and &gt;= v.
        /// </summary>
        public static bool operator >=(WeightMatrix weight, double value) {
            if (weight.R < value) {
                return false;
            }
            if (weight.G < value) {
                return false;
            }
            if (weight.B < value) {
                return false;
            }
            if (weight.RR < value) {
                return false;
            }
            if (weight.RG < value) {
                return false;
            }
            if (weight.RB < value) {
                return false;
            }
            if (weight.GG < value) {
                return false;
            }
            if (weight.GB < value) {
                return false;
            }
            if (weight.BB < value) {
                return false;
            }
            if (weight.RRR < value) {
                return false;
            }
            if (weight.RRG < value) {
                return false;
            }
            if (weight.RRB < value) {
                return false;
            }
            if (weight.RGG < value) {
                return false;
            }
            if (weight.RGB < value) {
                return false;
            }
            if (weight.RBB < value) {
                return false;
            }
            if (weight.GGG < value) {
                return false;
            }
            if (weight.GGB < value) {
                return false;
            }
            if (weight.GBB < value) {
                return false;
            }
            if (weight.BBB < value) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds each weight of addValue to the weight of the same name in place. addValue is left
        /// unchanged unless it is this same object, in which case every weight doubles.
        /// </summary>
        public void Add(WeightMatrix addValue) {
            R += addValue.R;
            G += addValue.G;
            B += addValue.B;
            RR += addValue.RR;
            RG += addValue.RG;
            RB += addValue.RB;
            GG += addValue.GG;
            GB += addValue.GB;
            BB += addValue.BB;
            RRR += addValue.RRR;
            RRG += addValue.RRG;
            RRB += addValue.RRB;
            RGG += addValue.RGG;
            RGB += addValue.RGB;
            RBB += addValue.RBB;
            GGG += addValue.GGG;
            GGB += addValue.GGB;
            GBB += addValue.GBB;
            BBB += addValue.BBB;
        }
        /// <summary>
        /// Element-by-element product, not a matrix product: R becomes R times mulValue.R and so
        /// on, so R = 2 multiplied by R = 3 gives 6. Multiplying by new WeightMatrix(1) leaves the
        /// values as they were, and multiplying by new WeightMatrix(0) clears them.
        /// </summary>
        public void Multiply(WeightMatrix mulValue) {
            R *= mulValue.R;
            G *= mulValue.G;
            B *= mulValue.B;
            RR *= mulValue.RR;
            RG *= mulValue.RG;
            RB *= mulValue.RB;
            GG *= mulValue.GG;
            GB *= mulValue.GB;
            BB *= mulValue.BB;
            RRR *= mulValue.RRR;
            RRG *= mulValue.RRG;
            RRB *= mulValue.RRB;
            RGG *= mulValue.RGG;
            RGB *= mulValue.RGB;
            RBB *= mulValue.RBB;
            GGG *= mulValue.GGG;
            GGB *= mulValue.GGB;
            GBB *= mulValue.GBB;
            BBB *= mulValue.BBB;
        }
        /// <summary>
        /// Adds all nineteen weights, starting from zero; any NaN weight makes the result NaN.
        /// </summary>
        public double Sum() {
            return 0 + R + G + B + RR + RG + RB + GG + GB + BB + RRR + RRG + RRB + RGG + RGB + RBB + GGG + GGB + GBB + BBB;
        }

        /// <summary>
        /// Copies each double into a new instance, so a later Add or Multiply on either copy does
        /// not affect the other.
        /// </summary>
        public WeightMatrix Clone() {
            return new WeightMatrix() {
                R = R,
                G = G,
                B = B,
                RR = RR,
                RG = RG,
                RB = RB,
                GG = GG,
                GB = GB,
                BB = BB,
                RRR = RRR,
                RRG = RRG,
                RRB = RRB,
                RGG = RGG,
                RGB = RGB,
                RBB = RBB,
                GGG = GGG,
                GGB = GGB,
                GBB = GBB,
                BBB = BBB
            };
        }
    }
    /// <summary>
    /// Three WeightMatrix objects, one per property, handled together; each operation runs on
    /// RMatrix, then GMatrix, then BMatrix.
    /// </summary>
    public class DLSCalculationMatrix {
        /// <summary>
        /// Creates three separate WeightMatrix objects with the same starting value, so changing
        /// one does not change the others.
        /// </summary>
        public DLSCalculationMatrix(double value = 0) {
            RMatrix = new WeightMatrix(value);
            GMatrix = new WeightMatrix(value);
            BMatrix = new WeightMatrix(value);
        }
        /// <summary>
        /// The setters accept any reference. If two properties are given the same WeightMatrix, Add
        /// and Multiply reach that object twice, and a null property makes the operations here
        /// throw.
        /// </summary>
        public WeightMatrix RMatrix { get; set; }
        public WeightMatrix GMatrix { get; set; }
        public WeightMatrix BMatrix { get; set; }

        /// <summary>
        /// True only when all three sub-matrices pass WeightMatrix &lt;, that is, when every one of
        /// the fifty-seven weights is strictly below value. It stops at the first sub-matrix that
        /// fails; this type declares no &lt;= or &gt;=.
        /// </summary>
        public static bool operator <(DLSCalculationMatrix dlsMatrix, double value) {
            if (!(dlsMatrix.RMatrix < value)) {
                return false;
            }
            if (!(dlsMatrix.GMatrix < value)) {
                return false;
            }
            if (!(dlsMatrix.BMatrix < value)) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same as operator &lt; but with the strict &gt; check on each sub-matrix, so both can
        /// again be false for one matrix and value.
        /// </summary>
        public static bool operator >(DLSCalculationMatrix dlsMatrix, double value) {
            if (!(dlsMatrix.RMatrix > value)) {
                return false;
            }
            if (!(dlsMatrix.GMatrix > value)) {
                return false;
            }
            if (!(dlsMatrix.BMatrix > value)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deep copy: each sub-matrix is cloned rather than shared, so the copy and the original
        /// can be changed independently.
        /// </summary>
        public DLSCalculationMatrix Clone() {
            return new DLSCalculationMatrix() {
                RMatrix = RMatrix.Clone(),
                GMatrix = GMatrix.Clone(),
                BMatrix = BMatrix.Clone()
            };
        }
        /// <summary>
        /// Adds each sub-matrix to the sub-matrix of the same colour, in place, by
        /// WeightMatrix.Add.
        /// </summary>
        public void Add(DLSCalculationMatrix addValue) {
            RMatrix.Add(addValue.RMatrix);
            GMatrix.Add(addValue.GMatrix);
            BMatrix.Add(addValue.BMatrix);
        }
        /// <summary>
        /// Element-by-element product per sub-matrix: RMatrix is only multiplied by
        /// mulValue.RMatrix, never mixed with GMatrix or BMatrix.
        /// </summary>
        public void Multiply(DLSCalculationMatrix mulValue) {
            RMatrix.Multiply(mulValue.RMatrix);
            GMatrix.Multiply(mulValue.GMatrix);
            BMatrix.Multiply(mulValue.BMatrix);
        }
    }
}
