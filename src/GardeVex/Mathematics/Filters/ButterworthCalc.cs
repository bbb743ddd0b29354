/*
 * Designs Butterworth low-pass and high-pass filters as cascades of second-order sections. Butter
 * places half of the analog poles on a circle scaled by a prewarped tangent and maps them to the
 * z-plane. It then gives each section a (1, 2, 1) numerator whose sum matches the denominator's.
 * For high-pass it passes the sections to FilterTransform, which rewrites them in place. The
 * result is one six-coefficient row per section, numerator first, plus an overall gain.
 */
using System;
using System.Numerics;

namespace GardeVex.Mathematics.Filters
{
    internal class ButterworthCalc
    {
        /// <summary>
        /// Upper bound on the order. Butter rounds odd orders up and then clamps to this value, so
        /// there are at most 10 sections. It also sizes Butter's scratch arrays.
        /// </summary>
        public static int FilterMaxOrder = 20;

        /// <summary>
        /// Per-section copy of the numerator (Acoeff) and denominator (Bcoeff), each filterOrder
        /// long.
        /// </summary>
        class FilterSection
        {
            public double[] Acoeff;
            public double[] Bcoeff;
        };


        /// <summary>
        /// Rewrites the first nsection rows of a (numerator) and b (denominator) by substituting
        /// z^-1 with N/D. N has coefficients c10, c0, c1 and D has d0, d1, d2, chosen per ftype
        /// from fp (the prototype cutoff) and the normalized edges f1 and f2. Returns how many
        /// coefficients per row are meaningful: 3 for low and high-pass, where N and D are first
        /// order, and 5 for the band types. Rows need at least five columns, since five are always
        /// written.
        /// </summary>
        private static int FilterTransform(int nsection, double fp, double f1, double f2, FilterTypeEnum ftype, double[,] a, double[,] b)
        {
            double bj;     
            double c10 = 0;
            double c0 = 0;
            double c1 = 0;
            double d0 = 0;
            double d1 = 0;
            double d2 = 0;

            var filterOrder = 0;

            double tmp;
            var after = new double[3, 5];
            var acoef = new double[3];
            var bcoef = new double[3];

            switch (ftype)
            {
                case FilterTypeEnum.LowPass:
                    {
                        bj = (Math.Sin(Math.PI * (fp - f1)) / Math.Sin(Math.PI * (fp + f1)));
                        c10 = -bj;
                        c0 = 1;
                        c1 = 0;
                        d0 = c0;
                        d1 = c10;
                        d2 = 0;
                        filterOrder = 3;
                    }
                    break;
                case FilterTypeEnum.HighPass:
                    {
                        bj = -(Math.Cos(Math.PI * (fp + f1)) / Math.Cos(Math.PI * (fp - f1)));
                        c10 = -bj;
                        c0 = -1;
                        c1 = 0;
                        d0 = -c0;
                        d1 = -c10;
                        d2 = 0;
                        filterOrder = 3;
                    }
                    break;
                case FilterTypeEnum.BandPass:
                    {
                        bj = Math.Cos(Math.PI * (f2 + f1)) / Math.Cos(Math.PI * (f2 - f1));
                        tmp = Math.Tan(Math.PI * fp) / Math.Tan(Math.PI * (f2 - f1));
                        c10 = -(tmp - 1) / (tmp + 1);
                        c0 = 2 * bj * tmp / (tmp + 1);
                        c1 = -1;
                        d0 = -c1;
                        d1 = -c0;
                        d2 = -c10;
                        filterOrder = 5;
                    }
                    break;
                case FilterTypeEnum.BandStop:
                    {
                        bj = Math.Cos(Math.PI * (f2 + f1)) / Math.Cos(Math.PI * (f2 - f1));
                        tmp = Math.Tan(Math.PI * fp) * Math.Tan(Math.PI * (f2 - f1));
                        c10 = (1 - tmp) / (tmp + 1);
                        c0 = -2 * bj / (tmp + 1);
                        c1 = 1;
                        d0 = c1;
                        d1 = c0;
                        d2 = c10;
                        filterOrder = 5;
                    }
                    break;
            }
            // after[k] holds the coefficients of N^k times D^(2-k): row 0 is D squared, row 1 is N
            // times D and row 2 is N squared. Multiplying a section s0 + s1 z^-1 + s2 z^-2 through
            // by D squared gives the sum of after[t] weighted by s_t, a polynomial of degree up to
            // 4.
            after[0, 0] = d0 * d0;
            after[0, 1] = 2 * d0 * d1;
            after[0, 2] = d1 * d1 + 2 * d0 * d2;
            after[0, 3] = 2 * d1 * d2;
            after[0, 4] = d2 * d2;
            after[1, 0] = c10 * d0;
            after[1, 1] = c10 * d1 + c0 * d0;
            after[1, 2] = c10 * d2 + c0 * d1 + c1 * d0;
            after[1, 3] = c0 * d2 + c1 * d1;
            after[1, 4] = c1 * d2;
            after[2, 0] = c10 * c10;
            after[2, 1] = 2 * c10 * c0;
            after[2, 2] = c0 * c0 + 2 * c10 * c1;
            after[2, 3] = 2 * c0 * c1;
            after[2, 4] = c1 * c1;

            // The old three coefficients are copied out first, because the same row is overwritten
            // with the new five.
            var i = 0;
            while (i < nsection)
            {
                var j = 0;
                while (j < 3)
                {
                    {
                        acoef[j] = a[i, j];
                        bcoef[j] = b[i, j];
                    }
                    ++j;
                }
                j = 0;
                while (j < 5)
                {
                    {
                        a[i, j] = 0;
                        b[i, j] = 0;
                        for (var t = 0; t < 3; t++)
                        {
                            a[i, j] += after[t, j] * acoef[t];
                            b[i, j] += after[t, j] * bcoef[t];
                        }
                    }
                    ++j;
                }
                ++i;
            }
            // Scales both polynomials so the denominator's leading term is 1. b[i, 0] is changed
            // last because it is the divisor for the rest of the row.
            i = 0;
            while (i < nsection)
            {
                var j = 1;
                while (j < filterOrder)
                {
                    {
                        a[i, j] /= b[i, 0];
                        b[i, j] /= b[i, 0];
                    }
                    ++j;
                }
                a[i, 0] /= b[i, 0];
                b[i, 0] = 1;
                ++i;
            }
            return filterOrder;
        }

        /// <summary>
        /// Computes the sections for a low-pass or high-pass at cutoff flow in Hz; fhigh is only
        /// forwarded to FilterTransform. Order 5 gives 3 sections and order 25 is capped to 10
        /// sections. Other filter types throw.
        /// </summary>
        public static void Butter(out double[][] sos, out double gain, FilterTypeEnum ftype, int forder, double flow, 
            double fhigh, double fsamp)
        {
            if ((forder & 0x1) != 0)
            {
                forder++;
            }
            if (forder > FilterMaxOrder)
            {
                forder = FilterMaxOrder;
            }
            gain = 1;
            sos = new double[forder / 2][];
            for (var ii = 0; ii < sos.Length; ii ++)
            {
                sos[ii] = new double[] { 1, 0, 0, 1, 0, 0 };
            }

            double f_low;
            int n_sections = forder/2;

            var pole_array = new Complex[FilterMaxOrder];
            var z_coef = new double[FilterMaxOrder, 5];
            var p_coef = new double[FilterMaxOrder, 5];
            int i;

            switch (ftype)
            {
                case FilterTypeEnum.LowPass:
                    f_low = flow/fsamp;
                    break;
                // High-pass starts from a low-pass prototype at the mirrored frequency: flow 10
                // and fsamp 100 give f_low 0.9, and 0.1 goes to FilterTransform as f1.
                case FilterTypeEnum.HighPass:
                    f_low = (fsamp-flow)/fsamp;
                    break;
                default:
                    throw new NotImplementedException(String.Format("{0}: {1}", "Butter", ftype));
            }

            // Prewarped analog cutoff for the bilinear map; f_low 0.1 gives tan(0.1π) ≈ 0.325.
            var c0 = Math.Tan(Math.PI* f_low);
            // compute S-plane poles

            for (i = 0; i < n_sections; ++i)
            {
                // Only the upper-half-plane pole of each conjugate pair is kept, and each pair
                // becomes one section. For order 6 the angles are π/12, 3π/12 and 5π/12.
                var th = Math.PI*(2*i + 1)/(2*forder);
                pole_array[i] = new Complex(-c0*Math.Cos(th), c0*Math.Sin(th));
            }

            // warp from a circle to an ellipse
            for (i = 0; i < n_sections; ++i)
            {
                // Maps each pole through z = (1 + s)/(1 - s). For s = x + iy, a is y², b is (1 -
                // x)² and c is x², so the real part is (1 - x² - y²)/((1 - x)² + y²) and the
                // imaginary part is 2y over the same denominator.
                var a = pole_array[i].Imaginary*pole_array[i].Imaginary;
                var b = (1 - pole_array[i].Real)*(1 - pole_array[i].Real);
                var c = pole_array[i].Real*pole_array[i].Real;
                pole_array[i] = new Complex((1 - c - a)/(b + a), 2*pole_array[i].Imaginary/(b + a));
            }

            // create the s-plane denominators
            for (i = 0; i < n_sections; ++i)
            {
                // A conjugate pair p, p* gives the denominator 1 - 2Re(p) z^-1 + |p|² z^-2.
                p_coef[i, 0] = 1;
                p_coef[i, 1] = (-2)*pole_array[i].Real;
                p_coef[i, 2] = pole_array[i].Real*pole_array[i].Real + pole_array[i].Imaginary*pole_array[i].Imaginary;
            }

            for (i = 0; i < n_sections; ++i)
            {
                // t is 4 over the denominator's value at z = 1. The numerator (1 + z^-1)² divided
                // by t therefore sums to that same value, so the section passes DC with gain 1.
                var t = 4/(p_coef[i, 0] + p_coef[i, 1] + p_coef[i, 2]);
                z_coef[i, 0] = 1/t;
                z_coef[i, 1] = 2/t;
                z_coef[i, 2] = 1/t;
            }

            int filterOrder;
            if (ftype == FilterTypeEnum.LowPass)
            {
                filterOrder = 3;
            }
            else
            {
                filterOrder = FilterTransform(n_sections, f_low, flow/fsamp, fhigh/fsamp, ftype, z_coef, p_coef);
            }

            // apply the gain and pack the coefs by section
            var tdcof = new FilterSection[n_sections];
            for (i = 0; i < n_sections; ++i)
            {
                tdcof[i] = new FilterSection();
            }
            for (i = 0; i < n_sections; i++)
            {
                tdcof[i].Acoeff = new double[filterOrder];
                tdcof[i].Bcoeff = new double[filterOrder];
            }
            // Each numerator is scaled so its first coefficient is 1, and the removed factor moves
            // into the overall gain. tc is saved because z_coef[i, 0] itself becomes 1 at j = 0.
            double tgain = 1;
            for (i = 0; i < n_sections; i++)
            {
                tgain *= z_coef[i, 0];
                var tc = z_coef[i, 0];
                for (var j = 0; j < filterOrder; j++)
                {
                    z_coef[i, j] /= tc;
                    tdcof[i].Acoeff[j] = z_coef[i, j];
                    tdcof[i].Bcoeff[j] = p_coef[i, j];
                }
                // Row layout is numerator then denominator, which is the order IIRFilter's cascade
                // constructor splits into halves. Only the first three columns of each are packed.
                sos[i] = new[] {z_coef[i, 0], z_coef[i, 1], z_coef[i, 2], p_coef[i, 0], p_coef[i, 1], p_coef[i, 2]};
            }
            gain = tgain;
        }
    }
}
