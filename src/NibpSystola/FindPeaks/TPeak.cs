/*
 * Holds one peak as an x position paired with its signal value.
 */
namespace NibpSystola.FindPeaks
{
    public struct TPeak
    {
        public double X;
        public double Value;

        public TPeak(double x, double value)
        {
            this.X = x;
            this.Value = value;
        }
    }
}
