using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Text;
using System.Security.Cryptography;

public class VELTEREL_Utilities {
    // Fisher & Yates shuffle
    public static List<T> ShuffleList<T>(List<T> list) {
        // A new generator per call is seeded from the clock, so calls made very close together can
        // give the same order.
        System.Random rng = new System.Random();
        int n = list.Count;
        // Shuffles in place and returns the same list; walking n down from the end means each slot
        // is swapped once.
        while (n > 1) {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }

    /// <summary>
    /// This provides a group of unique values given a pool.
    /// If the provided group size is larger than the pool, this method returns null.
    /// </summary>
    public static List<T> GetRandomUniqueValues<T>(int minRange, int groupSize, List<T> valuesPool) {
        // groupSize is the number of values picked, not an upper index; the pool is reordered in
        // place, with picks moved to its tail.
        if (groupSize <= valuesPool.Count) {
            List<T> retVals = new List<T>();
            int maxIndex = valuesPool.Count - 1;
            for (int i = 0; i < groupSize; i++) {
                // Picks only from minRange up to the not-yet-used end, then swaps the pick past
                // maxIndex so it cannot repeat.
                int randIndex = UnityEngine.Random.Range(minRange, maxIndex + 1);
                T val = valuesPool[randIndex];
                retVals.Add(val);
                valuesPool[randIndex] = valuesPool[maxIndex];
                valuesPool[maxIndex] = val;
                maxIndex -= 1;
            }
            return retVals;
        } else {
            return null;
        }
    }

    public static Canvas GetParentCanvas(GameObject obj) {
        if (obj.transform.parent != null) {
            // GetComponentInParent already walks every ancestor, so the recursion only runs when
            // no Canvas exists above.
            if (obj.GetComponentInParent<Canvas>() != null) {
                return obj.GetComponentInParent<Canvas>();
            } else {
                return VELTEREL_Utilities.GetParentCanvas(obj.transform.parent.gameObject);
            }
        }
        return null;
    }

    public static void LookAt2D (GameObject obj, GameObject target, float inTime, System.Action completeCallback) {
        Vector2 direction = (target.transform.position - obj.transform.position).normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Atan2 measures from +X; subtracting 90 makes the object's local up (+Y) face the target.
        // Example: target straight above gives 90 - 90 = 0.
        angle -= 90f;
        Vector3 rotation = new Vector3(0,0,angle);
        LeanTween.rotate(obj, rotation, inTime).setOnComplete(completeCallback);
    }

    public static void LookAt2DImmediate (GameObject obj, GameObject target) {
        Vector2 direction = (target.transform.position - obj.transform.position).normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        angle -= 90f;
        Vector3 rotation = new Vector3(0,0,angle);
        obj.transform.eulerAngles = rotation;
    }
 
    public static void LookAt2DImmediate (GameObject obj, Vector3 target) {
        Vector2 direction = (target - obj.transform.position).normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        angle -= 90f;
        Vector3 rotation = new Vector3(0,0,angle);
        obj.transform.eulerAngles = rotation;
    }

    public static List<VELTEREL_Point> GetPointsOnACircle (int numberOfPoints, float radius) {
        List<VELTEREL_Point> pts = new List<VELTEREL_Point>();
        // Points start at angle 0 (radius, 0) and go counter-clockwise; 4 points at radius 1 give
        // (1,0), (0,1), (-1,0), (0,-1). Zero points gives an empty list.
        float deltaAngle = 2f*Mathf.PI /numberOfPoints;
 
         for (int i = 0; i < numberOfPoints; ++i)
         {
            VELTEREL_Point pt = new VELTEREL_Point();
            pt.x = radius * Mathf.Cos(deltaAngle * i);
            pt.y= radius * Mathf.Sin(deltaAngle * i);
            pts.Add(pt);
         }   

        return pts;       
    }


    /// <summary>
    /// Returns a boolean representing if a chance of rolling is within the range of the provided chance value (0 - 100).
    /// </summary>
    public static bool GetChance(int chance) {
        // The upper bound is exclusive, so 100 values (1 to 100) are possible. A chance of 0 never
        // passes, and 100 always passes.
        int roll = UnityEngine.Random.Range(1,101); //<-- Value between 1 - 100
        if ((roll <= chance))
            return true;
        return false;
    }


    /// <summary>
    /// Gets an appropriate screen position for the current screen resolution. This method assumes
    /// an existing <see cref="CanvasScaler"/> on your Canvas. This CanvasScaler passed as the parameter to this method.
    /// </summary>
    /// <param name="pos">The position.</param>
    /// <param name="scaler">The scaler which is sitting on your main canvas object.</param>
    public static Vector2 GetScaledScreenPos(Vector2 pos, CanvasScaler scaler) {

        float widthRatio = 1f;
        float heightRatio = 1f;
        // Only the width is compared; when it matches, the height ratio stays at 1 even if the
        // heights differ.
        if (scaler.referenceResolution.x != Screen.width) {
            widthRatio = scaler.referenceResolution.x / Screen.width;
            heightRatio = scaler.referenceResolution.y / Screen.height;
        }

        return new Vector2(pos.x * widthRatio, pos.y * heightRatio);
    } 

    /// <summary>
    /// Gets the screen position for object.
    /// </summary>
    /// <returns>The screen position for object.</returns>
    /// <param name="target">Target.</param>
    public static Vector2 GetScreenPosForObject(GameObject target) {

        Vector2 pos;
        Canvas c = VELTEREL_Utilities.GetParentCanvas(target);
        if (c != null) {
            if (c.renderMode == RenderMode.ScreenSpaceOverlay) {
                // Overlay canvases map world to screen with no camera, which passing null selects.
                pos = RectTransformUtility.WorldToScreenPoint(null, target.transform.position);
            } else {
                pos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
            }
        } else {
            pos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
        }

        return pos;
    }

    /// <summary>
    /// Gets the sprite from texutre2 d.
    /// </summary>
    /// <returns>The sprite from texutre2 d.</returns>
    /// <param name="tex">Tex.</param>
    public static Sprite GetSpriteFromTexutre2D(Texture2D tex)  {
        if (tex != null) {
           return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        } 
        return null;
    } 

    /// <summary>
    /// Gets the texture2 d from sprite.
    /// </summary>
    /// <returns>The texture2 d from sprite.</returns>
    /// <param name="sprite">Sprite.</param>
    public static Texture2D GetTexture2DFromSprite (Sprite sprite) {
        // Only a width mismatch marks the sprite as an atlas or sub-rect; a sprite with full width
        // but a cropped height returns the whole texture.
        if (sprite.rect.width != sprite.texture.width) {
            Texture2D newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                (int)sprite.textureRect.y,
                (int)sprite.textureRect.width,
                (int)sprite.textureRect.height);
            newText.SetPixels(newColors);
            newText.Apply();
            return newText;
        } else {
            return sprite.texture;
        }
    }


    #region Decoding and Encoding functions
    //Convert from string to bytes
    /// <summary>
    /// Converts to bytes UTF8.
    /// </summary>
    /// <returns>The to bytes UTF8.</returns>
    /// <param name="str">String.</param>
    public static byte[] ConvertToBytesUTF8 (string str) {
        UTF8Encoding enc = new UTF8Encoding();
        return enc.GetBytes (str);
    }

    /// <summary>
    /// Converts to stringUTF8.
    /// </summary>
    /// <returns>The to stringUTF8.</returns>
    /// <param name="bytes">Bytes.</param>
    public static string ConvertToStringUTF8 (byte[] bytes) {
        UTF8Encoding enc = new UTF8Encoding();
        return enc.GetString(bytes);
    }

    /// <summary>
    /// Converts to stringB ase64.
    /// </summary>
    /// <returns>The to stringB ase64.</returns>
    /// <param name="bytes">Bytes.</param>
    public static string ConvertToStringBase64 (byte[] bytes) {
        return System.Convert.ToBase64String(bytes);
    }

    public static byte[] ConvertToBytesBase64(string str){
        return (Convert.FromBase64String(str));
    }
    #endregion


    public static Vector3 LerpWithoutClamp(Vector3 A, Vector3 B, float t)
    {
        return A + (B-A)*t;
    }


    public static T GetComponentForTypeInParent<T>(GameObject obj)  {

        // Stops at the root object without checking its own components.
        if (obj.transform.parent == null) {
            return default(T);
        }

        T retComponent;
        if ((retComponent = obj.GetComponentInParent<T>()) != null) {
            return retComponent;
        }

        return VELTEREL_Utilities.GetComponentForTypeInParent<T>(obj.transform.parent.gameObject);
    }

    public static string GetSecondsInTimeFormat(double seconds) {
        var t = System.TimeSpan.FromSeconds(seconds);
        // Hours are dropped, so 3725.5 seconds gives "02:05:500" rather than 62 minutes.
        return string.Format("{0:D2}:{1:D2}:{2:D3}", t.Minutes, t.Seconds, t.Milliseconds);
    }

    public static void SetParentForUIElement(GameObject parent, GameObject uielement) {
        uielement.transform.SetParent(parent.transform);
        uielement.transform.localPosition = Vector3.zero;
        uielement.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// t is elapsed time, b the start value, c the total change and d the duration. Example: t=d/2
    /// returns b + c/2.
    /// </summary>
    public static float GetEaseInOutQuad(float t, float b , float c, float d) {
        t /= d/2;
        if (t < 1) return c/2*t*t + b;
        t--;
        return -c/2 * (t*(t-2) - 1) + b;
    }


    /// <summary>
    /// This function provides solutions to standard form quadratic equations.
    /// Ex. 3x^2 + 7x + 1 = 0, where a: 3, b: 7, c:1
    /// </summary>
    public static void SolveQuadratic(double a, double b, double c) {

        double solution; //this will store the solution.
        double determinant = b*b - 4*a*c; //check the determinant against 0.
       
        // Results are only logged. a = 0 divides by zero.
        if (determinant > 0) { 
            double solution1 = (-b + Math.Sqrt(determinant))/(2*a);
            double solution2 = (-b - Math.Sqrt(determinant))/(2*a);
            Debug.Log("Two Real Solutions: " + solution1 + "," + solution2);
         } else if (determinant < 0) { 
            determinant = -determinant;
            double realPart = -b/(2*a);
            double imagPart = Math.Sqrt(determinant)/(2*a);
            Debug.Log("Two Imaginary Solutions" + imagPart);
         } else {
            solution = (-b + Math.Sqrt(determinant))/(2*a);
            Debug.Log("One Real Solution: " + solution);
         }
       }

    public static string colorToHex (Color32 color) {
        // Alpha is not written, so hexToColor of this output is always opaque.
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color hexToColor (string hex) {
        hex = hex.Replace ("0x", ""); //in case the string is formatted 0xFFFFFF
        hex = hex.Replace ("#", ""); //in case the string is formatted #FFFFFF
        byte a = 255; //assume fully visible unless specified in hex
        // Needs at least six hex digits after the prefix is stripped, or Substring throws.
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8) {
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    public static float GetLinearlyInterpolatedYForX (float x, float x1, float y1, float x2, float y2) {
        // Extrapolates beyond x1..x2 without clamping. x1 == x2 divides by zero.
        return y1 + (x - x1) * ((y2 - y1) / (x2 - x1));
    }
}



/// <summary>
/// Plain 2D coordinate holder used by GetPointsOnACircle.
/// </summary>
public class VELTEREL_Point {
    public float x;
    public float y;

    public VELTEREL_Point () {}
}
