/*
 * Converts a WGS-84 latitude and longitude to GCJ-02 and returns the text "lat|lon". Points
 * outside a rough China bounding box come back unchanged. For the rest, TransformLat and
 * TransformLon give polynomial-plus-sine offsets around the origin lon 105, lat 35. Those offsets
 * are then scaled into degrees using the Krasovsky ellipsoid's radii of curvature at the input
 * latitude.
 */
using System;

/// <summary>
/// GPS坐标转换：WGS-84（设备定位）转 GCJ-02（国测局坐标）
/// </summary>
public static class ConvertGPS
{
    //克拉索夫斯基椭球长半轴
    const double a = 6378245.0;
    //第一偏心率平方
    const double ee = 0.00669342162296594323;

    /// <summary>
    /// WGS-84 转 GCJ-02，返回 "纬度|经度"；中国境外的坐标原样返回
    /// </summary>
    public static string Gpsgps84_To_Gcj02(float latitude, float longitude)
    {
        double lat = latitude;
        double lon = longitude;
        if (OutOfChina(lat, lon))
        {
            // The unshifted inputs are formatted as float, so they carry fewer digits than the
            // double sums on the converted path.
            return latitude + "|" + longitude;
        }
        // Both offsets take coordinates relative to lon 105, lat 35; for lat 39.9 and lon 116.4
        // that gives x = 11.4 and y = 4.9.
        double dLat = TransformLat(lon - 105.0, lat - 35.0);
        double dLon = TransformLon(lon - 105.0, lat - 35.0);
        double radLat = lat / 180.0 * Math.PI;
        double magic = Math.Sin(radLat);
        magic = 1 - ee * magic * magic;
        double sqrtMagic = Math.Sqrt(magic);
        // Divides by the meridian radius a(1−e²)/(1−e²sin²φ)^1.5 times π/180; magic*sqrtMagic is
        // that 1.5 power.
        dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * Math.PI);
        // Divides by the parallel radius, a/sqrt(1−e²sin²φ)·cos φ, times π/180, so the same offset
        // gives more degrees of longitude further north.
        dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * Math.PI);
        return (lat + dLat) + "|" + (lon + dLon);
    }

    static bool OutOfChina(double lat, double lon)
    {
        // The bounds are strict, so a point exactly on an edge such as lon 72.004 counts as inside
        // and is converted.
        if (lon < 72.004 || lon > 137.8347)
        {
            return true;
        }
        if (lat < 0.8293 || lat > 55.8271)
        {
            return true;
        }
        return false;
    }

    static double TransformLat(double x, double y)
    {
        double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
        ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
        ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
        ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
        return ret;
    }

    static double TransformLon(double x, double y)
    {
        double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
        ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
        ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
        ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
        return ret;
    }
}
