/*
 * Stretches this sprite each frame into a line between StartT and EndT: centred at their midpoint,
 * rotated by SpongeUtils.Angle2D and as wide as their distance, using local positions throughout.
 */
using UnityEngine;

public class LineDraw : MonoBehaviour
{

    public Transform StartT, EndT;

    private UI2DSprite lineImage;

    // Use this for initialization
    void Start()
    {
        lineImage = transform.GetComponent<UI2DSprite>();
    }

    void LateUpdate()
    {
        Vector3 StartPos = StartT.localPosition;
        Vector3 EndPos = EndT.localPosition;
        Vector2 result = (StartPos + EndPos) / 2f;
        lineImage.transform.localPosition = new Vector3(result.x, result.y, 0f);
        lineImage.transform.localRotation = Quaternion.Euler(0, 0, SpongeUtils.Angle2D(StartPos, EndPos));
        lineImage.width = (int)Vector2.Distance(StartT.localPosition, EndT.localPosition);
    }

}
