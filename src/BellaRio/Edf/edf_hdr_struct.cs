using System.Runtime.InteropServices;

namespace BellaRio.Edf
{
    /// <summary>
    /// Filled by the native open for reading: the file handle, the number of data signals
    /// (annotations left out), of data records and of annotations. Laid out as t_EdfSettings is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct edf_hdr_struct
    {
        public int FileHandle;
        public int SignalsCount;
        public int DatarecordsCount;
        public int AnnotationsCount;
    }

    /// <summary>
    /// One per data signal: the samples it has in each data record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct edf_param_struct
    {
        public int Samples_Datarecord;
    }
}
