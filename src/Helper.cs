/*
 * Static helpers that write vectors and colors to a parenthesised, comma-separated text form and
 * parse them back. They also step a value toward a target and parse hex color codes. The parsers
 * strip the parentheses and split on commas, so they expect the layout the matching writers
 * produce.
 */
using UnityEngine;

public class Helper
{
    public static Vector3 Str2Vec3(string str)
    {
        var strNums = str.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');
        return new Vector3(float.Parse(strNums[0]), float.Parse(strNums[1]), float.Parse(strNums[2]));
    }
    /// <summary>
    /// Rounds each component to a whole number, so (1.6, 0.2, 3.4) is written as (2,0,3). The
    /// fraction is lost, and Str2Vec3 on the result returns the rounded vector.
    /// </summary>
    public static string Vec3Str2(Vector3 Vec3)
    {
        return "(" + Mathf.Round(Vec3.x) + "," + Mathf.Round(Vec3.y) + "," + Mathf.Round(Vec3.z) + ")";
    }
    public static Color Str2Color(string str)
    {
        var strNums = str.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');
        return new Color(float.Parse(strNums[0]), float.Parse(strNums[1]), float.Parse(strNums[2]), float.Parse(strNums[3]));
    }
    public static string[] Str2Names(string str)
    {
        return str.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');
    }
    public static string ColorStr2(Color col)
    {
        return "(" + col.r + "," + col.g + "," + col.b + "," + col.a + ")";
    }
    /// <summary>
    /// Moves curNum by at most speed toward tarNum and snaps to it once it is within one step. With
    /// cur 10, tar 3 and speed 4 it returns 6, then 3 on the next call.
    /// </summary>
    public static float TarFollow(float curNum, float tarNum, float speed)
    {
        if (curNum - speed > tarNum)
        {
            return curNum - speed;
        }
        else
        {
            if (curNum + speed < tarNum)
            {
                return curNum + speed;
            }
            else
            {
                return tarNum;
            }
        }
    }
    /// <summary>
    /// Accepts RRGGBB or RRGGBBAA, with or without a leading #. An empty string or a single space
    /// returns a fully transparent color.
    /// </summary>
    public static Color ConvertToColor(string colorCode)
    {
        if (colorCode == string.Empty || colorCode == " ")
            return Color.clear;
        if (colorCode.StartsWith("#") == false)
        {
            colorCode = "#" + colorCode;
        }
        // Six hex digits plus # makes 7 characters. Appending FF gives full alpha, so #FF8000
        // parses to (1, 0.502, 0, 1).
        if (colorCode.Length == 7)
        {
            colorCode += "FF";
        }

        //解析颜色

        float red = System.Convert.ToInt32(colorCode.Substring(1, 2), 16) / 255.0f;
        float green = System.Convert.ToInt32(colorCode.Substring(3, 2), 16) / 255.0f;
        float blue = System.Convert.ToInt32(colorCode.Substring(5, 2), 16) / 255.0f;
        float alpha = System.Convert.ToInt32(colorCode.Substring(7, 2), 16) / 255.0f;
        return new Color(red, green, blue, alpha);//返回解析的颜色
    }
}
