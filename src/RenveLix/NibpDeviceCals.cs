/*
 * Groups a 64-bit FileTimeUtc value with an array of points, each pairing Sensor and Manometer
 * floats.
 */
using System;

namespace RenveLix
{
    public struct NibpDeviceCalibData
    {
        public Int64 FileTimeUtc;
        public NibpDeviceCalibPoint[] Points;
    }

    public struct NibpDeviceCalibPoint
    {
        public float Sensor;
        public float Manometer;
    }
}
