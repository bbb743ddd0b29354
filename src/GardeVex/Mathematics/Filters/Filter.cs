/*
 * Base class that stores a filter's type, impulse-response kind and name. It turns the per-sample
 * Process that subclasses override into array processing, either in place or into a separate
 * output array.
 */
using System;

namespace GardeVex.Mathematics.Filters
{
    public abstract class Filter : IFilter
    {
        public Filter(FilterTypeEnum filterType, ImpulseResponseEnum impulseResponse, string name)
        {
            FilterType = filterType;
            ImpulseResponse = impulseResponse;
            Name = name;
        }
        public ImpulseResponseEnum ImpulseResponse { get; protected set; }

        public FilterTypeEnum FilterType { get; protected set; }

        public string Name { get; protected set; }

        public virtual void Reset() {}

        public virtual double Process(double sample)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A negative count means the whole array; a count larger than the array fails on indexing.
        /// </summary>
        public virtual void Process(ref double[] samples, int count = -1)
        {
            if (count < 0)
            {
                count = samples.Length;
            }

            for (var i = 0; i < count; i++)
            {
                samples[i] = Process(samples[i]);
            }
        }

        /// <summary>
        /// A null outSamples is replaced by a new array of count elements, which the caller gets
        /// back through ref. An array shorter than count throws.
        /// </summary>
        public virtual void Process(ref double[] inSamples, ref double[] outSamples, int count = -1)
        {
            if (count < 0)
            {
                count = inSamples.Length;
            }
            if (outSamples == null)
            {
                outSamples = new double[count];
            }
            else if (outSamples.Length < count)
            {
                throw new Exception(String.Format("{0}: {1}", ToString(), "outSamples.Length < count"));
            }

            for (var i = 0; i < count; i++)
            {
                outSamples[i] = Process(inSamples[i]);
            }
        }
    }
}
