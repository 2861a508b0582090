/*
 * Counts a label toward a target number. Each LateUpdate moves CurrentNum by the fraction rate of
 * the remaining gap, rate grows each frame, and the value snaps to the target within 1. SetInitNum
 * sets a value without animating. SetNum starts a new count from the number currently shown.
 */
using System.Globalization;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class IncreasingNum : MonoBehaviour
{
    UILabel label;

    long ToNum, DisplayNum;
    float CurrentNum;
	public bool comma = true;

    float rate = 0.02f;

	void Awake(){
		label = this.GetComponent<UILabel> ();
	}

    // Update is called once per frame
    void LateUpdate()
    {
        if (ToNum != DisplayNum)
        {
			rate += 0.002f;
            // Example: after SetNum, rate is 0.01, becomes 0.012 here, and a count from 0 to 1000
            // moves to 12 on the first frame.
            CurrentNum += (ToNum - CurrentNum) * rate;
			if (Mathf.Abs(ToNum - CurrentNum) < 1)
			{
				CurrentNum = DisplayNum = ToNum;
			}
			else
			{
				DisplayNum = Mathf.RoundToInt(CurrentNum);
			}

			if (comma)
			{
				label.text = DisplayNum.ToString("#,##0");
			}
			else
			{
				label.text = DisplayNum.ToString();
			}
        }
    }

	public void SetInitNum(long _num)
	{
		label = this.GetComponent<UILabel> ();
		if (comma)
		{
			label.text = _num.ToString("#,##0");
		}
		else
		{
			label.text = _num.ToString();
		}
		CurrentNum = DisplayNum = ToNum = _num;
	}

    public void SetNum(long _num)
    {
		if (label == null)
		{
			label = this.GetComponent<UILabel> ();
		}
        // If an earlier count has not finished, jumps to its target before starting the new one.
        if (ToNum != DisplayNum)
        {
            CurrentNum = DisplayNum = ToNum;

			if (comma)
			{
				label.text = DisplayNum.ToString("#,##0");
			}
			else
			{
				label.text = DisplayNum.ToString();
			}
        }
		// Restarts from the shown text, read with the digit grouping of the culture that wrote it.
		CurrentNum = DisplayNum = long.Parse(label.text, NumberStyles.Integer | NumberStyles.AllowThousands);
        ToNum = _num;

        // Resets the speed so each new count starts slowly.
        rate = 0.01f;
    }
}
