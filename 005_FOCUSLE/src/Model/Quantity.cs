/*
 * Holds an optional measured float with a decimal precision and turns it into display text.
 * ToString checks the stored value for null, showing "--", and otherwise formats GetValue(), so a
 * subclass overriding GetValue changes the shown number without changing the null check.
 */
namespace FOCUSLE.Model
{
    /// <summary>
    /// Quantityは物理単位を持った計測量を表す（例：スイング距離）
    /// Quantityを表現するところまでクラスとして行うが、リソースを考慮して数値のみ格納することになると思う
    /// アクセスが頻繁ではないので、コストは気にしない
    /// </summary>
    public class Quantity
    {
        protected float? Value;
        protected int Precision;

        protected string GetUnit()
        {
            return string.Empty;
        }

        public Quantity(int precision, float? val = null)
        {
            this.Value = val;
            this.Precision = precision;
        }

        protected string Round(float val)
        {
            // Precision 1 builds the format "F1", so 12.34 becomes "12.3"; precision 0 yields a
            // whole number.
            string formatString = string.Format("F{0}", this.Precision);
            return val.ToString(formatString);
        }
        public override string ToString()
        {
            string res; 
            if (this.Value != null)
            {
                res = this.Round((float)this.GetValue());
            }
            else
            {
                res = "--";
            }
            return res;
        }
        //新しい単位に変更できるように型をfloat?変更
        public virtual float? GetValue()
        {
            return Value;
        }
    }
}
