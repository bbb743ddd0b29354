/*
 * Four settings values are laid out in declared order, with no padding between the fields.
 */
using System.Runtime.InteropServices;

namespace BellaRio.Edf
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct t_EdfSettings
    {
        public uint Enable;
        public float Rate;
        public float Resolution;
        public float Range;
    }
}
