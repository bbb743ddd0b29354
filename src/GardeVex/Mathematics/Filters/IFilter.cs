namespace GardeVex.Mathematics.Filters
{
    #region public enum FilterTypeEnum
    /// <summary>
    /// Filter types
    /// </summary>
    public enum FilterTypeEnum
    {
        LowPass,
        HighPass,
        BandPass,
        BandStop,
        /// <summary>
        /// Placed last so the numeric values of the known filter types stay fixed; used when a
        /// filter fits none of them.
        /// </summary>
        Unknown
    }
    #endregion

    ///-------------------------------------------------------------------
    #region public enum ImpulseResponseEnum
    /// <summary>
    /// Impulse response types
    /// </summary>
    public enum ImpulseResponseEnum
    {
        /// <summary>
        /// FIR output depends only on current and past inputs, so Reset has no feedback history to
        /// clear.
        /// </summary>
        Finite,    // FIR
        /// <summary>
        /// IIR output feeds back into later samples, so state carries across Process calls until
        /// Reset.
        /// </summary>
        Infinite   // IIR
    }
    #endregion

    ///-------------------------------------------------------------------
    #region public interface IFilter
    /// <summary>
    /// Interface for filter classes
    /// </summary>
    public interface IFilter
    {
        #region Public Attributes

        #region string Name
        /// <summary>
        /// Name of filter class
        /// </summary>
        string Name
        {
            // Identifies the implementing filter class, not a particular instance or its settings.
            get;
        }

        #endregion

        #region FilterTypeEnum FilterType
        /// <summary>
        /// Filter type
        /// </summary>
        FilterTypeEnum FilterType
        {
            get;
        }
        #endregion

        #region ImpulseResponseEnum ImpulseResponse
        /// <summary>
        /// Impulse response
        /// </summary>
        ImpulseResponseEnum ImpulseResponse
        {
            get;
        }

        #endregion

        #endregion
        
        #region Methods

        #region void Reset()
        /// <summary>
        /// Reset all filter parameters
        /// </summary>
        void Reset();

        #endregion

        #region void Process(ref double[] inSamples, ref double[] outSamples, int count = -1)
        /// <summary>
        /// Process a signal on a sample by sample basis.
        /// </summary>
        /// <param name="inSamples">Input signal</param>
        /// <param name="outSamples">Output signal</param>
        /// <param name="count">No of samples, -1 if all samples in inSamples are used</param>
        void Process(ref double[] inSamples, ref double[] outSamples, int count = -1);
        #endregion

        #region void Process(ref double[] samples, int count = -1)
        /// <summary>
        /// Process a signal on a sample by sample basis with casual filters.
        /// </summary>
        /// <param name="samples">Input signal</param>
        /// <param name="count">No of samples, -1 if all samples in samples are used</param>
        void Process(ref double[] samples, int count = -1);
        #endregion

        #region double Process(double sample)
        /// <summary>
        /// Process one sample.
        /// </summary>
        double Process(double sample);
        #endregion
        #endregion
    }
    #endregion
}
