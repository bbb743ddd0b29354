/*
 * Wraps a native EDF library that is loaded at run time and presents it as a file object.
 * nrDllAdapter loads the 32-bit or 64-bit library by name and turns exported symbols into
 * delegates. EdfLibDll binds one delegate per export in its constructor and, on each call, pins
 * managed arrays and strings so they can be passed as pointers. NrEdfFile keeps the resulting file
 * handle and header data and turns native status codes into bools. To write, call Config before
 * OpenWrite, then write data and annotations and finish with Close; to read, OpenRead fills Header
 * and SignalParams and sets the handle the read calls use.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaRio.Edf
{
    public class nrDllAdapter
    {
        public IntPtr Handle { get; protected set; }
        public string Name { get; protected set; }
        public nrDllAdapter(string DllName32, string DllName64)
        {

            // The library name is chosen from the result of NativeMethods.Is64(), so both a 32-bit
            // and a 64-bit name must be supplied.
            Name = NativeMethods.Is64() ? DllName64 : DllName32;
            Handle = IntPtr.Zero;

            Handle = NativeMethods.LoadLibrary(Name);

        }
        /// <summary>
        /// The library is freed only when loading gave a non-zero handle. EdfLibDll holds this
        /// object in its dll field, which keeps the library loaded while its delegates are in use.
        /// </summary>
        ~nrDllAdapter()
        {
            if (Handle != IntPtr.Zero) NativeMethods.FreeLibrary(Handle);
        }
        /// <summary>
        /// A missing export gives null rather than an exception, which is why every EdfLibDll
        /// method checks its delegate for null before calling it.
        /// </summary>
        public Delegate GetDelegateForFunction(string procedureName, Type t)
        {
            IntPtr proc_addr = NativeMethods.GetProcAddress(Handle, procedureName);
            if (proc_addr == IntPtr.Zero)
            {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(proc_addr, t);
        }
    }

    /// <summary>
    /// Holds the state of one EDF file: _edfFileHandle is -1 until an open succeeds, and Close sets
    /// it back to -1.
    /// </summary>
    public class NrEdfFile
    {
        public readonly EdfLibDll _edfDll = new EdfLibDll();
        int _edfFileHandle = -1;
        String _edfFileName = "";
        protected edf_hdr_struct _edfHdrStruct = new edf_hdr_struct();
        public edf_hdr_struct Header { get { return _edfHdrStruct; } }
        protected edf_param_struct[] _edfSignalParams = null;
        public edf_param_struct[] SignalParams { get { return _edfSignalParams; } }

        t_EdfSettings[] _edfSettings;

        public NrEdfFile()
        {


        }
        ~NrEdfFile()
        {

        }

        /// <summary>
        /// Only the array reference is stored. OpenWrite reads its Length, so Config must run
        /// first.
        /// </summary>
        public bool Config(t_EdfSettings[] edf_settings)
        {
            _edfSettings = edf_settings;
            return true;
        }

        public bool OpenWrite(string file_name, bool bdf)
        {
            bool rslt = false;
            uint count = (uint)(_edfSettings.Length);

            // A non-negative return is the native handle and a negative one means failure; the
            // stored file name is cleared on failure.
            _edfFileHandle = _edfDll.EdfOpenWrite(file_name, bdf, count, _edfSettings);
            rslt = _edfFileHandle >= 0;
            _edfFileName = rslt ? file_name : "";
            return rslt;
        }

        public bool Close()
        {
            // Native status 0 means success. The handle is reset whatever the result, so
            // WriteDigital16 refuses to write after Close.
            bool rslt = _edfDll.EdfClose(_edfFileHandle) == 0;
            _edfFileHandle = -1;



            return rslt;
        }
        public bool OpenRead(string file_name)
        {
            bool rslt = false;
            // Status 0 means success. The native call then has filled the header, and its
            // FileHandle field becomes the handle that ReadAnnotation and ReadNextData use.
            rslt = _edfDll.EdfOpenRead(file_name, ref _edfHdrStruct, out _edfSignalParams) == 0;
            if (rslt)
            {
                _edfFileHandle = _edfHdrStruct.FileHandle;
            }
            return rslt;
        }

        /// <summary>
        /// Copies count 16-bit samples into a temporary int buffer because the native writer takes
        /// 32-bit values; for example, data {1, -2} becomes {1, -2} as ints. count must not exceed
        /// data.Length.
        /// </summary>
        public bool WriteDigital16(short[] data, uint count)
        {
            bool rslt = false;
            if (_edfFileHandle < 0) return rslt;

            int[] buffer = new int[count];

            for (uint i = 0; i < count; i++)
            {
                buffer[i] = data[i];
            }
            rslt = _edfDll.EdfWriteData(_edfFileHandle, buffer, count) == 0;
            return rslt;
        }

        /// <summary>
        /// Offset is passed through unchanged, and EdfWriteAnnotation always sends a duration of 0.
        /// </summary>
        public bool WriteAnnotation(double Offset, string Text)
        {
            bool rslt = false;
            rslt = _edfDll.EdfWriteAnnotation(_edfFileHandle, Offset, Text) == 0;
            return rslt;
        }

        /// <summary>
        /// N selects which annotation is read. Text is an empty string unless the native status is
        /// 0.
        /// </summary>
        public bool ReadAnnotation(int N, out double Offset, out string Text)
        {
            bool rslt = false;
            rslt = _edfDll.EdfReadAnnotation(_edfFileHandle, N, out Offset, out Text) == 0;
            return rslt;
        }
        /// <summary>
        /// The native result is returned as is rather than as a bool, so its meaning comes from the
        /// native library.
        /// </summary>
        public int ReadNextData(double[] buf, uint size)
        {
            int rslt = 0;

            rslt = _edfDll.EdfReadNextData(_edfFileHandle, buf, size);
            return rslt;
        }
    }

    public class EdfLibDll
    {
        public const int EDFLIB_MAXSIGNALS = 1024;
        nrDllAdapter dll;

        /// <summary>
        /// These signatures mirror the native exports. Their pointer parameters need an unsafe
        /// context and the pinned buffers that the public methods supply.
        /// </summary>
        unsafe delegate int _nrEdfOpenRead(byte* FileName, void* HeaderStruct, void* SignalParams);
        unsafe delegate int _nrEdfOpenWrite(byte* FileName, bool BdfFile, uint Count, t_EdfSettings* Settings);
        delegate int _nrEdfClose(int hFile);
        unsafe delegate int _nrEdfWriteData(int hFile, void* Buffer, uint Size);
        unsafe delegate int _nrEdfWriteAnnotation(int hFile, double Offset, double Duration, byte* Annotation);
        unsafe delegate int _nrEdfReadAnnotation(int hFile, int Number, double* Offset, double* Duration, byte* Annotation, int Size);
        unsafe delegate int _nrEdfReadNextData(int hFile, double* Buffer, uint Size);

        _nrEdfClose nrEdfClose;
        _nrEdfOpenWrite nrEdfOpenWrite;
        _nrEdfOpenRead nrEdfOpenRead;
        _nrEdfWriteData nrEdfWriteData;
        _nrEdfWriteAnnotation nrEdfWriteAnnotation;
        _nrEdfReadAnnotation nrEdfReadAnnotation;
        _nrEdfReadNextData nrEdfReadNextData;

        public EdfLibDll()
        {
            // Each export is looked up by name once, here. A missing export leaves its delegate
            // null, and the matching public method then returns 0 without calling native code.
            dll = new nrDllAdapter("NrEdfLib_x86.dll", "NrEdfLib_x64.dll");
            nrEdfOpenRead = (_nrEdfOpenRead)dll.GetDelegateForFunction("nrEdfOpenRead", typeof(_nrEdfOpenRead));
            nrEdfOpenWrite = (_nrEdfOpenWrite)dll.GetDelegateForFunction("nrEdfOpenWrite", typeof(_nrEdfOpenWrite));
            nrEdfClose = (_nrEdfClose)dll.GetDelegateForFunction("nrEdfClose", typeof(_nrEdfClose));
            nrEdfWriteData = (_nrEdfWriteData)dll.GetDelegateForFunction("nrEdfWriteData", typeof(_nrEdfWriteData));
            nrEdfWriteAnnotation = (_nrEdfWriteAnnotation)dll.GetDelegateForFunction("nrEdfWriteAnnotation", typeof(_nrEdfWriteAnnotation));
            nrEdfReadAnnotation = (_nrEdfReadAnnotation)dll.GetDelegateForFunction("nrEdfReadAnnotation", typeof(_nrEdfReadAnnotation));
            nrEdfReadNextData = (_nrEdfReadNextData)dll.GetDelegateForFunction("nrEdfReadNextData", typeof(_nrEdfReadNextData));


        }

        ~EdfLibDll()
        {
        }
        #region public methods

        public unsafe int EdfOpenRead(string FileName, ref edf_hdr_struct HeaderStruct, out edf_param_struct[] SignalParam)
        {
            int rslt = 0;
            // The native open writes the channel parameters into this array through a pointer to
            // element 0, so the array must stay allocated and pinned for the call. It holds
            // EDFLIB_MAXSIGNALS entries, as many signals as the library allows.
            SignalParam = new edf_param_struct[EDFLIB_MAXSIGNALS]; SignalParam.Initialize();
            if (nrEdfOpenRead != null)
            {
                // The file name is encoded with code page 1251 and passed as bytes.
                byte[] buf = Encoding.GetEncoding(1251).GetBytes(FileName);
                  // The name, header and parameter buffers stay pinned only for the length of the
                  // native call.
                  fixed (byte* pFileName = buf)
                  fixed (edf_hdr_struct* pStruct = &HeaderStruct)
                  fixed (edf_param_struct* pParams = &SignalParam[0])
                  {
                        rslt = nrEdfOpenRead(pFileName, pStruct, pParams);
                  }
            }
            return rslt;
        }

        public unsafe int EdfOpenWrite(string FileName, bool BdfFile, uint Count, t_EdfSettings[] Settings)
        {
            int rslt = 0;

            if (nrEdfOpenWrite != null)
            {
                byte[] buf = Encoding.GetEncoding(1251).GetBytes(FileName);
                // Settings is pinned as one contiguous array of structs. NrEdfFile passes its
                // length as Count.
                fixed (byte* pFileName = buf)
                fixed (t_EdfSettings* pSettings = Settings)
                {
                        rslt = nrEdfOpenWrite(pFileName, BdfFile, Count, pSettings);
                }

            }
            return rslt;
        }

        public int EdfClose(int hFile)
        {
            int rslt = 0;

            if (nrEdfClose != null)
            {
                rslt = nrEdfClose(hFile);
            }

            return rslt;
        }

        public unsafe int EdfWriteData(int hFile, int[] Buffer, uint count)
        {
            int rslt = 0;
            // A count of zero skips the native call and returns 0.
            if (nrEdfWriteData != null && count != 0)
            {
                fixed (int* pBuffer = Buffer)
                {
                    // The size is passed in bytes, so a count of 3 gives 3 * 4 = 12.
                    rslt = nrEdfWriteData(hFile, pBuffer, count*sizeof(int));
                }
            }
            return rslt;
        }

        public unsafe int EdfWriteAnnotation(int hFile, double Offset, string Annotation)
        {
            int rslt = 0;
            if (nrEdfWriteAnnotation != null)
            {
                // Annotation text is encoded as ASCII before it is pinned.
                byte[] buf = Encoding.ASCII.GetBytes(Annotation);
                  fixed (byte* pAnnotation = buf)
                  {
                        rslt = nrEdfWriteAnnotation(hFile, Offset, 0, pAnnotation);
                  }

            }
            return rslt;
        }

        public unsafe int EdfReadAnnotation(int hFile, int Number, out double Offset, out string Annotation)
        {
            int rslt = 0;
            double offset = 0, duration = 0;
            // The whole 513-byte length is passed to the native call as the size limit for the
            // text it may write.
            byte[] arr = new byte[513];
            if (nrEdfReadAnnotation != null)
            {

                  fixed (byte* buf = arr)
                  {
                        rslt = nrEdfReadAnnotation(hFile, Number, &offset, &duration, buf, arr.Length);
                  }
                  // Offset is an out parameter, so both branches must assign it; if the export is
                  // missing it stays 0.
                  Offset = offset;
            }
            else
            {
                  Offset = offset;
            }
            if (rslt == 0)
            {
                // The whole buffer is decoded and trailing NUL characters are trimmed, so five
                // text bytes followed by zeros give a five-character string.
                char[] ann = Encoding.ASCII.GetChars(arr);
                Annotation = new string(ann).TrimEnd('\0');
            }
            else
                Annotation = "";

            return rslt;
        }

        public unsafe int EdfReadNextData(int hFile, double[] Buffer, uint Size)
        {
            int rslt = 0;
            if (nrEdfReadNextData != null)
            {
                // Size is passed unchanged, unlike EdfWriteData, which converts its count to
                // bytes.
                fixed (double* buf = Buffer)
                {
                    rslt = nrEdfReadNextData(hFile, buf, Size);
                }

            }
            return rslt;
        }
        #endregion

    }
}
