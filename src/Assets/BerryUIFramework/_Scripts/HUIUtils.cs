/*
 * Static helpers that snap normalized values to evenly spaced points and convert between screen,
 * world and canvas coordinates. SplitNumToRange builds count points from 0 to 1, and LimitDistence
 * picks the nearest of them. The canvas conversions scale a screen position by the sizeDelta of
 * the nearest parent Canvas.
 */
using UnityEngine;

public class HUIUtils 
{
    public HUIUtils()
    {
    }
    public static float[] SplitNumToRange(int count)
    {
        // For example, count 5 gives steps of 0.25 and the points 0, 0.25, 0.5, 0.75 and 1.
        float value = 1.0f / (count - 1);
        float[] values = new float[count];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = i * value;
        }
        return values;
    }
    public static float LimitDistence(float num, float[] points)
    {
        // Starting at 1 means a point must lie closer than 1 to win; if none does, the first point
        // is returned. Ties keep the earlier point.
        float min = 1;
        float value = min;
        int index = 0;
        for (int i = 0; i < points.Length; i++)
        {
            value = Mathf.Abs(points[i] - num);
            if (value < min)
            {
                min = value;
                index = i;
            }
        }
        return points[index];
    }
    public static Vector3 WordToScreen(RectTransform rectTransform,Vector3 pos)
    {
        Vector3 Worldpos = Camera.main.WorldToScreenPoint(pos);

        // Screen position as a fraction of the screen size, then multiplied by the canvas size.
        // For example, x 480 on a 960-wide screen with an 1920-wide canvas gives 960.
        float ratiox = Worldpos.x / Screen.width;
        float ratioy= Worldpos.y / Screen.height;
      
        Vector3 size =  rectTransform.GetComponentInParent<Canvas>(). GetComponent<RectTransform>().sizeDelta;
        Vector3 sizeDelta =new  Vector3( ratiox * size.x, ratioy * size.y,pos.z);

        return sizeDelta;
      
    }
    public static Vector3 ScreenToWord(Vector3 pos)
    {

        Vector3 Worldpos = Camera.main.ScreenToWorldPoint(pos);
        Debug.LogError(pos + "-" + Worldpos);

        return Worldpos;
       
    }
    public static Vector2 ScaleUIPosition(RectTransform rectTransform, Vector2 pos)
    {

        float ratiox = pos.x / Screen.width;
        float ratioy = pos.y / Screen.height;

        Vector3 size = rectTransform.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        Vector3 sizeDelta = new Vector3(ratiox * size.x, ratioy * size.y);

        return sizeDelta;

    }
    
}
