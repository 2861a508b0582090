using UnityEngine;

/// <summary>
/// Shared stage data: the block colours, the block image names and the size the block images are
/// drawn at. Level files index colorArray with colorid - 1 and bgidx - 1, imageArray with
/// bolckid - 1.
/// </summary>
public class GameScene : MonoBehaviour
{
    public static string[] colorArray = new string[] { "E8574C", "F2B33D", "3FA9D6", "7DC24B", "9B6AC9", "F07FA8", "4A5A6A", "EFE6D2" };
    public static string[] imageArray = new string[] { "circle", "half", "quarter", "bar", "cross", "corner" };
    public static float imagesize = 100f;

    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
}
