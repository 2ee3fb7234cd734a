using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Nodes;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Utils
{
    /// <summary>
    /// Shared instances can be yielded from any coroutine, avoiding a new allocation per wait.
    /// </summary>
    public static WaitForSeconds veryShortWait = new WaitForSeconds(0.1f);
    public static WaitForSeconds halfSecondWait = new WaitForSeconds(0.5f);
    public static WaitForSeconds oneSecondWait = new WaitForSeconds(1f);
    public static WaitForSeconds twoSecondWait = new WaitForSeconds(2f);
    public static WaitForSeconds threeSecondWait = new WaitForSeconds(3f);
    public static WaitForSeconds fiveSecondWait = new WaitForSeconds(5f);

    public static string[] aircraftRows = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
    public static TimeSpan morningTime = new TimeSpan(6, 0, 0);
    public static TimeSpan forenoonTime = new TimeSpan(10, 0, 0);
    public static TimeSpan noonTime = new TimeSpan(12, 0, 0);
    public static TimeSpan afternoonTime = new TimeSpan(14, 0, 0);
    public static TimeSpan eveningTime = new TimeSpan(18, 0, 0);
    public static TimeSpan nightTime = new TimeSpan(22, 0, 0);

    public static string extremelySatisfiedString = string.Empty;
    public static string somewhatSatisfiedString = string.Empty;
    public static string somewhatUnsatisfiedString = string.Empty;
    public static string extremelyUnsatisfiedString = string.Empty;

    static Utils()
    {
        // Computed once in the type initializer so callers compare against cached strings instead
        // of calling Enum.ToString, which allocates on each call.
        extremelySatisfiedString = Enums.Mood.ExtremelySatisfied.ToString();
        somewhatSatisfiedString = Enums.Mood.SomewhatSatisfied.ToString();
        somewhatUnsatisfiedString = Enums.Mood.SomewhatUnsatisfied.ToString();
        extremelyUnsatisfiedString = Enums.Mood.ExtremelyUnsatisfied.ToString();
    }

    /// <summary>
    /// Used for parsing so that results do not depend on the player's system culture.
    /// </summary>
    private static CultureInfo ci = CultureInfo.CreateSpecificCulture("sv-SE");

    #region UNITY
    /// <summary>
    /// Quits the game
    /// </summary>
    public static void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Attempts to enable/disableGameObject.
    /// </summary>
    public static void AttemptEnableDisableGameObject(this GameObject gameObject, bool value)
    {
        // Unity's overloaded null check also skips destroyed objects.
        if (gameObject != null)
        {
            if (value)
            {
                // activeInHierarchy is false under an inactive parent. Enabling then still sets
                // the object's own flag, while disabling leaves its own flag as it was.
                if (!gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }
            }
            else
            {
                if (gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion

    #region CONVERSIONS

    /// <summary>
    /// Converts Vector3 to Vector2. A 3D point to a 2D point
    /// </summary>
    public static Vector2 ConvertToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Converts a Vector2 to a Vector3. A 2D point to a 3D point.
    /// </summary>
    public static Vector3 ConvertToVector3(this Vector2 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// Converts an array of Vector3 to an array of Vector2. Many 3D points to a array of 2D points
    /// </summary>
    public static Vector2[] ConvertToVector2Array(this Vector3[] v)
    {
        var returnValue = new Vector2[v.Length];
        for (int i = 0; i < returnValue.Length; i++)
        {
            returnValue[i] = new Vector2(v[i].x, v[i].y);
        }
        return returnValue;
    }

    /// <summary>
    /// Converts an array of Vector2 to an array of Vector3.Many 2D points to an array of 3D points
    /// </summary>
    public static Vector3[] ConvertToVector3Array(this Vector2[] v, float z)
    {
        var returnValue = new Vector3[v.Length];
        for (int i = 0; i < returnValue.Length; i++)
        {
            returnValue[i] = new Vector3(v[i].x, v[i].y, z);
        }
        return returnValue;
    }

    /// <summary>
    /// Converts an array of Transforms to an array of Vector2.Many 3D points to an array of 2D points
    /// </summary>
    public static Vector2[] ConvertTransformToVector(this Transform[] v)
    {
        var returnValue = new Vector2[v.Length];
        for (int i = 0; i < v.Length; i++)
        {
            // The implicit conversion drops z.
            returnValue[i] = v[i].transform.position;
        }
        return returnValue;
    }

    /// <summary>
    /// Converts a list of Transforms to an array of Vector2.Many 3D points to an array of 2D points
    /// </summary>
    public static Vector2[] ConvertTransformToVector(this List<Transform> v)
    {
        var returnValue = new Vector2[v.Count];
        for (int i = 0; i < v.Count; i++)
        {
            returnValue[i] = v[i].transform.position;
        }
        return returnValue;
    }

    /// <summary>
    /// Converts an array of nodes to an array of Vector3. 3D elemnets.
    /// </summary>
    public static Vector3[] ConvertNodesToVectors3<T>(this T[] nodes) where T : Node
    {
        var returnValue = new Vector3[nodes.Length];
        for (int i = 0; i < nodes.Length; i++)
        {
            returnValue[i] = nodes[i].worldPosition;
        }

        return returnValue;
    }

    /// <summary>
    /// Converts an array of nodes to an array of Vector2. 2D Elements.
    /// </summary>
    public static Vector2[] ConvertNodesToVectors2<T>(this T[] nodes) where T : Node
    {
        var returnValue = new Vector2[nodes.Length];
        for (int i = 0; i < nodes.Length; i++)
        {
            returnValue[i] = nodes[i].worldPosition;
        }

        return returnValue;
    }

    /// <summary>
    /// Used by path finding methods.
    /// </summary>
    public static Vector2[] SimplifyPath<T>(this T[] path) where T : Node
    {
        var returnValue = new List<Vector2>();
        var lastDir = Vector2.zero;
        // For nodes at x = 0, 1, 2, 3, 3 (y = 0, 0, 0, 0, 1) this returns (1,0) and (3,1). Fewer
        // than two nodes give an empty array.
        for (int i = 1; i < path.Length; i++)
        {         
            // The step is taken from the later node back to the earlier one. Only its change
            // matters: a node is kept when the step into it differs from the step into the node
            // before. path[0] is never returned, and path[1] is always kept because the first step
            // is compared with zero.
            var newDir = new Vector2(path[i - 1].worldPosition.x - path[i].worldPosition.x, path[i - 1].worldPosition.y - path[i].worldPosition.y);
            if (newDir != lastDir)
            {
                returnValue.Add(path[i].worldPosition);
            }
            
            lastDir = newDir;
        }

        return returnValue.ToArray();
    }

    /// <summary>
    /// Check if angles align. QUaternion Angles indexed to degrees.
    /// </summary>
    public static bool AnglesAlign(float value1, float value2)
    {
        Quaternion transform1 = Quaternion.Euler(0, 0, value1);
        Quaternion transform2 = Quaternion.Euler(0, 0, value2);

        float value = Quaternion.Angle(transform1, transform2);

        // Quaternion.Angle handles wrap-around, so 359.5 and 0 are 0.5 degrees apart and align.
        return Math.Abs(value) < 1;
    }

    /// <summary>
    /// Get the angle between two vectors
    /// </summary>
    public static Vector3 GetAngleFromPositions(Vector2 origin, Vector2 target)
    {
        float deltaX = origin.x - target.x;
        float deltaY = origin.y - target.y;
        // The vector runs from target to origin, and degrees are truncated to an int in [-180,
        // 180]. Origin (0,0) with target (1,0) gives 180.
        return new Vector3(0, 0, (int)(Math.Atan2(deltaY, deltaX) * (180 / Math.PI))) ;
    }
    #endregion

    #region DISTANCE

    /// <summary>
    /// Rounds all values in a Vecto2
    /// </summary>
    public static Vector2 RoundVectorToInt(this Vector2 v)
    {
        return new Vector2(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
    }

    /// <summary>
    /// Rounds all values in a Vector3
    /// </summary>
    public static Vector3 RoundVectorToInt(this Vector3 v)
    {
        return new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
    }

    /// <summary>
    /// Rounds all values in a Vector2 by a given value.
    /// </summary>
    public static Vector2 RoundVectorByValue(this Vector2 v, float roundValue)
    {
        return new Vector2(RoundToNearestGivenNumber(v.x, roundValue), RoundToNearestGivenNumber(v.y, roundValue));
    }

    /// <summary>
    /// Gets all positions between to given positions as Vector3
    /// </summary>
    public static Vector3[] GetAllPositionsBetween(Vector3 startPos, Vector3 endPos)
    {
        var returnValue = new List<Vector3>();

        // The casts truncate toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        int xOrigen = (int)startPos.x;
        int yOrigen = (int)startPos.y;
        int xTarget = (int)endPos.x;
        int yTarget = (int)endPos.y;

        Vector2 areaSize = new Vector2(Math.Abs(xOrigen - xTarget), Math.Abs(yOrigen - yTarget));

        // A zero extent on an axis is widened to 1 so that the start cell is still produced.
        if (areaSize.x <= 0)
        {
            areaSize = new Vector2(1, areaSize.y);
        }

        if (areaSize.y <= 0)
        {
            areaSize = new Vector2(areaSize.x, 1);
        }

        for (int x = 0; x < areaSize.x; x++)
        {
            for (int y = 0; y < areaSize.y; y++)
            {
                // Cells always step down from the start, and the end row and column are excluded.
                // From (5,5) to (3,4) the size is (2,1), giving (5,5) and (4,5). z is always 0.
                returnValue.Add(new Vector3(xOrigen - x, yOrigen - y));
            }
        }

        return returnValue.ToArray();
    }

    /// <summary>
    /// Gets a center point between two given positions.
    /// </summary>
    public static Vector2 GetCenterPoint(Vector2 startPos, Vector2 endPos)
    {
        // This is the midpoint of the two points: (0,4) and (6,0) give (3,2).
        float width = endPos.x - startPos.x;
        float height = startPos.y - endPos.y;
        return new Vector2(startPos.x + width / 2, endPos.y + height / 2);
    }


    /// <summary>
    /// Sorts a list of Vecto3 by given start position.
    /// </summary>
    public static List<Vector3> SortByDistance(Vector3 startPos, List<Vector3> listToSort)
    {
        // Sorts the caller's list in place and returns that same list. Items at equal distance may
        // swap order.
        listToSort.Sort(delegate (Vector3 p1, Vector3 p2)
        {
            return Vector3.Distance(p1, startPos).CompareTo(Vector3.Distance(p2, startPos));
        });

        return listToSort;
    }

    /// <summary>
    /// Converts a position from the world to a position in the local canvas.
    /// </summary>
    public static Vector3 ConvertWorldPointToScreen(Vector3 positionToConvert)
    {
        // The result is in screen pixels, and z is the distance from the camera.
        return Singleton<CameraController>.Instance.mainCamera.WorldToScreenPoint(positionToConvert);
    }

    /// <summary>
    /// Takes a list of positions as input and returns a list of positions starting with the positon closest to the given transform.
    /// </summary>
    public static Vector2[] GetListFromClosestPos(Vector2[] listToIterate, Transform transform)
    {
        if (listToIterate.Length > 0)
        {
            // Distances use the transform's full position, including z, while the points convert
            // to z = 0. On a tie the earlier index wins.
            float distance = Vector3.Distance(listToIterate[0], transform.position);
            int elementToReturnFrom = 0;

            var returnList = new List<Vector2>();

            for (int i = 0; i < listToIterate.Length; i++)
            {
                var currentDistance = Vector3.Distance(listToIterate[i], transform.position);
                if (currentDistance < distance)
                {
                    distance = currentDistance;
                    elementToReturnFrom = i;
                }

                returnList.Add(listToIterate[i]);
            }

            // Points before the closest one are dropped, not rotated to the end. For [a, b, c]
            // with b closest the result is [b, c].
            returnList.RemoveRange(0, elementToReturnFrom);

            return returnList.ToArray();
        }
        // An empty input returns null rather than an empty array.
        return null;
    }
    #endregion 
    #region DIRECTION

    /// <summary>
    /// Gets a direction based on compass direction based on a rotation
    /// </summary>
    public static Enums.Direction GetDirectionBasedOnRotation(int rotation)
    {
        //These are degree values, indexed.
        if ((rotation >= 315 && rotation <= 360) || (rotation >= 0 && rotation <= 45))
        {
            return Enums.Direction.E;
        }
        else if (rotation >= 45 && rotation <= 135)
        {

            return Enums.Direction.N;
        }
        else if (rotation >= 135 && rotation <= 225)
        {
            return Enums.Direction.W;
        }
        else if (rotation >= 225 && rotation <= 315)
        {
            return Enums.Direction.S;
        }

        // Reached for negative input and for input above 360.
        return Enums.Direction.N;
    }

    /// <summary>
    /// Reverses a compass direction.
    /// </summary>
    public static Enums.Direction ReverseDirection(this Enums.Direction direction)
    {
        if (direction == Enums.Direction.E)
        {
            return Enums.Direction.W;
        }
        else if (direction == Enums.Direction.W)
        {
            return Enums.Direction.E;
        }
        else if (direction == Enums.Direction.S)
        {
            return Enums.Direction.N;
        }
        else
        {
            // Every value other than E, W and S, including N, maps to S.
            return Enums.Direction.S;
        }
    }
    #endregion
    #region OFFSET

    /// <summary>
    /// Randomizes a position based on a given offset. 
    /// </summary>
    public static Vector2 RandomizePosition(Vector2 originPos, float maxOffset)
    {
        return new Vector2(originPos.x + RandomRangeF(-maxOffset, maxOffset), originPos.y + RandomRangeF(-maxOffset, maxOffset));
    }

    /// <summary>
    ///  Gets a node position a given amount behind, in front or besides the positon of a given Transform in compass direction. 
    /// </summary>
    public static Vector2 GetPositionBehind(Transform referenceTransform, bool oppositeDirection, float distanceSpan, bool generateOffset)
    {
        // eulerAngles.z lies in [0, 360), so rounding can give 360, for example from 359.6. The
        // correction below maps 360 to 0.
        int rotation = Mathf.RoundToInt(referenceTransform.eulerAngles.z);

        if (oppositeDirection)
        {
            rotation = rotation - 180;
        }

        rotation = (int)CorrectNegativeAngleValueAlt(rotation);


        // The sideways offset is at most half the distance and snaps to 0.5 steps through
        // RandomRangeNode.
        var offsetSpan = distanceSpan / 2;
        // Only exact quarter turns produce a position. Any other rotation, such as 45, falls
        // through to Vector2.zero.
        if (rotation == 0)
        {
            if (generateOffset)
            {
                return new Vector2(referenceTransform.position.x + distanceSpan, referenceTransform.position.y + RandomRangeNode(-offsetSpan, offsetSpan));
            }

            return new Vector2(referenceTransform.position.x + distanceSpan, referenceTransform.position.y);
        }

        if (rotation == 90)
        {
            if (generateOffset)
            {
                return new Vector2(referenceTransform.position.x + RandomRangeNode(-offsetSpan, offsetSpan), referenceTransform.position.y + distanceSpan);
            }

            return new Vector2(referenceTransform.position.x, referenceTransform.position.y + distanceSpan);
        }

        if (rotation == 180)
        {
            if (generateOffset)
            {
                return new Vector2(referenceTransform.position.x - distanceSpan, referenceTransform.position.y + RandomRangeNode(-offsetSpan, offsetSpan));
            }

            return new Vector2(referenceTransform.position.x - distanceSpan, referenceTransform.position.y);
        }

        if (rotation == 270)
        {
            if (generateOffset)
            {
                return new Vector2(referenceTransform.position.x + RandomRangeNode(-offsetSpan, offsetSpan), referenceTransform.position.y - distanceSpan);
            }

            return new Vector2(referenceTransform.position.x, referenceTransform.position.y - distanceSpan);
        }

        return Vector2.zero;
    }

    /// <summary>
    /// An alternative to get a node in front of a given transform. Based on the factor of the grids subdivision steps.
    /// </summary>
    public static Vector2 GetNearestNodePositionInFront(Transform referenceTransform, float amount)
    {

        // Quarter rounding floors rather than rounding to nearest, so 89 degrees counts as 0
        // (east) and 179 as 90.
        int rotation = RoundAngleToQuarterValue(CorrectNegativeAngleValue(Mathf.RoundToInt(referenceTransform.eulerAngles.z)));

        if (rotation == 0)
        {
            return Singleton<GridController>.Instance.GetNearestNode(new Vector3(referenceTransform.position.x + amount, referenceTransform.position.y)).worldPosition;
        }

        if (rotation == 90)
        {
            return Singleton<GridController>.Instance.GetNearestNode(new Vector3(referenceTransform.position.x, referenceTransform.position.y + amount)).worldPosition;
        }

        if (rotation == 180)
        {
            return Singleton<GridController>.Instance.GetNearestNode(new Vector3(referenceTransform.position.x - amount, referenceTransform.position.y)).worldPosition;
        }

        if (rotation == 270)
        {
            return Singleton<GridController>.Instance.GetNearestNode(new Vector3(referenceTransform.position.x, referenceTransform.position.y - amount)).worldPosition;
        }

        return referenceTransform.position;
    }

    /// <summary>
    /// Gets a walk-A-Sim inteded position for drag selection. 
    /// </summary>
    public static Vector2 GetAlteredPositionForDrag(this Vector2 startPos, Vector2 endPos, bool isStartPos)
    {
        if (isStartPos)
        {
            // The start position takes the larger x and y and the end position the smaller,
            // whatever direction the drag went.
            var x = GetMaxFloat(startPos.x, endPos.x);
            var y = GetMaxFloat(startPos.y, endPos.y);

            return new Vector2(x, y);
        }
        else
        {
            var x = GetMinFloat(startPos.x, endPos.x);
            var y = GetMinFloat(startPos.y, endPos.y);

            return new Vector2(x, y);
        }
    }
    #endregion 
    #region String


    /// <summary>
    /// Pads 00 to a number. Used for displaying time.
    /// </summary>
    public static string AddZeroPad(int digit)
    {
        // Numbers with two or more digits come back unchanged: 5 gives "05", 123 gives "123".
        return digit.ToString().PadLeft(2, '0');
    }

    /// <summary>
    /// Pads zeros to a number dependet on given input amount
    /// </summary>
    public static string AddZeroPad(int digit, int pads)
    {
        return digit.ToString().PadLeft(pads, '0');
    }

    /// <summary>
    /// Pads zeros to a number dependet on given input amount
    /// </summary>
    public static string AddZeroPad(float digit, int pads)
    {
        // The float is truncated toward zero, so 9.9 with 2 pads gives "09". Longer numbers are
        // never cut.
        return ((int)digit).ToString().PadLeft(pads, '0');
    }
    #endregion
    #region MATH

    /// <summary>
    /// Rolls a number between to floats.
    /// </summary>
    public static float RandomRangeF(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Rolls a number between to floats and rounds it to an int.
    /// </summary>
    public static int RandomRangeI(float min, float max)
    {
        // Equal bounds return at once, and the value is truncated rather than rounded.
        if (min == max)
        {
            return (int)min;
        }

        return Mathf.RoundToInt(UnityEngine.Random.Range(min, max));
    }

    /// <summary>
    /// Used for nodePosition and rolling based on round to nearest 0.5 (Node positions are in increments of 0.5)
    /// </summary>
    public static float RandomRangeNode(float min, float max)
    {
        return RoundToNearestGivenNumber(RandomRangeF(min, max), 0.5f);
    }

    /// <summary>
    /// Rounding a float to a nearest given number.
    /// </summary>
    public static float RoundToNearestGivenNumber(float nbrToRound, float roundValue)
    {
        // Mathf.Round sends exact halves to the even neighbour. With roundValue 0.5, 1.3 becomes
        // 1.5 and 1.2 becomes 1.0. A roundValue of zero yields NaN.
        return Mathf.Round(nbrToRound / roundValue) * roundValue;
    }

    /// <summary>
    /// Divides an int and rounds up if the division has a remainder.
    /// </summary>
    /// <param name="x">Dividend</param> <param name="y">Divisor</param>
    public static int DivideRoundingUp(int x, int y)
    {
        int remainder;
        // For positive operands 7 and 2 the quotient is 3 with remainder 1, giving 4. A divisor of
        // zero throws DivideByZeroException.
        int quotient = Math.DivRem(x, y, out remainder);
        return remainder == 0 ? quotient : quotient + 1;
    }

    /// <summary>
    /// Corrects a negative angle value.
    /// </summary>
    public static int CorrectNegativeAngleValue(int rotation)
    {
        // Only exact multiples of 90 are remapped. Other values such as -45 or 400 come back
        // unchanged.
        if (rotation == 0 || rotation == 360)
        {
            rotation = 0;
        }
        else if (rotation == -90)
        {
            rotation = 270;
        }
        else if (rotation == -180)
        {
            rotation = 180;
        }
        else if (rotation == -270)
        {
            rotation = 90;
        }

        return rotation;
    }

    /// <summary>
    /// Corrects a negative angle value.
    /// </summary>
    public static float CorrectNegativeAngleValueAlt(float rotation)
    {
        // Wraps by a single turn only: -90 becomes 270 and 360 becomes 0, but -450 becomes -90.
        if (rotation < 0)
        {
            rotation = 360 + rotation;
        }
        else if (rotation >= 360)
        {
            rotation = rotation - 360;
        }

        return rotation;
    }

    /// <summary>
    /// 'Rounds' as angle to the nearest degree value defined as the equivalent assosiated with north/south|east/west
    /// </summary>
    public static int RoundAngleToQuarterValue(int rotation)
    {
        if (rotation >= 0 && rotation < 90)
        {
            return 0;
        }
        else if (rotation >= 90 && rotation < 180)
        {
            return 90;
        }
        else if (rotation >= 180 && rotation < 270)
        {
            return 180;
        }
        else if (rotation >= 270 && rotation < 360)
        {
            return 270;
        }

        return rotation;
    }

    /// <summary>
    /// Alters an angle based on a change amount based on a compass direction.
    /// </summary>
    public static int AlterAngleValueByInputValue(int originalAngleValue, int changeAmount, Enums.DirectionNonCompass direction)
    {
        int incrementValue = 0;

        if (direction == Enums.DirectionNonCompass.Left)
        {
            // Left adds and right subtracts, with a single wrap: 350 turned left by 20 gives 10,
            // and 10 turned right by 20 gives 350. A changeAmount of 360 or more stays out of
            // range.
            incrementValue = originalAngleValue + changeAmount;

            if (incrementValue >= 360)
            {
                return incrementValue - 360;
            }
            else
            {
                return incrementValue;
            }
        }
        else
        {
            incrementValue = originalAngleValue - changeAmount;


            if (incrementValue < 0)
            {
                return 360 + incrementValue;
            }
            else
            {
                return incrementValue;
            }
        }
    }

    /// <summary>
    /// Returnes a random degree rotation.
    /// </summary>
    public static int GetRandomDegreeRotation()
    {
        var possibleRotations = new int[] { 0, 90, 180, 270 };

        return possibleRotations[RandomRangeI(0, possibleRotations.Length - 1)];
    }

    /// <summary>
    /// Calculates a percentage value based in a part of a whole.
    /// </summary>
    public static float CalculatePercentage(float partValue, float wholeValue)
    {
        // The result is a fraction, not multiplied by 100: 30 of 120 gives 0.25. A whole of zero
        // returns 0.
        if (wholeValue == 0)
        {
            return 0;
        }

        return partValue / wholeValue;
    }

    /// <summary>
    /// Reverses a percentage value to the remaining percentage. Ie. 0.3 -> 0.7
    /// </summary>
    public static float ReversePercentageValue(float percentageValue)
    {
        return 1 - percentageValue;
    }

    /// <summary>
    /// Gets the largest value of two floats
    /// </summary>
    public static float GetMaxFloat(float a, float b)
    {
        if (a > b)
        {
            return a;
        }
        else if (a == b)
        {
            return a;
        }
        else
        {
            return b;
        }
    }

    /// <summary>
    /// Gets the smallest value of two floats.
    /// </summary>
    public static float GetMinFloat(float a, float b)
    {
        if (a < b)
        {
            return a;
        }
        else if (a == b)
        {
            return a;
        }
        else
        {
            return b;
        }
    }

    /// <summary>
    /// Extension for floats. Floats below the given value are set to that value.
    /// </summary>
    public static float GetMinmum(this float f, float value)
    {
        // Same lower-bound rule as ClampInfMax: 3 with 5 gives 5.
        if (f < value)
        {
            return value;
        }

        return f;
    }

    public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
    {
        // If min is greater than max, values below min return min.
        if (val.CompareTo(min) < 0) return min;
        else if (val.CompareTo(max) > 0) return max;
        else return val;
    }

    /// <summary>
    /// Bounds only from below; there is no upper limit.
    /// </summary>
    public static T ClampInfMax<T>(this T val, T min) where T : IComparable<T>
    {
        if (val.CompareTo(min) < 0) return min;
        else return val;
    }

    /// <summary>
    /// Bounds only from above; there is no lower limit.
    /// </summary>
    public static T ClampInfMin<T>(this T val, T max) where T : IComparable<T>
    {
        if (val.CompareTo(max) > 0) return max;
        else return val;
    }

    /// <summary>
    /// Converts meters to feed on a float.
    /// </summary>
    public static float ConvertMToFeet(float meter)
    {
        // 100 m gives about 328.08 ft.
        const double FACTOR = 3.2808399;

        return (float)(meter * FACTOR);
    }

    /// <summary>
    /// Converts degree angle to radian angle on a double
    /// </summary>
    public static double DegreeToRadian(double angle)
    {
        return System.Math.PI * angle / 180.0;
    }

    /// <summary>
    /// Converts radian angle to degree angle on a double.
    /// </summary>
    public static double RadianToDegree(double angle)
    {
        return (angle * (180.0 / System.Math.PI));
    }

    /// <summary>
    /// General counter. Counts up. When given max value exceeds, it returns true.
    /// </summary>
    public static bool CheckCounter(ref int counter, int maxValue)
    {
        // Counting from 0 with maxValue 3, the first three calls return false and the fourth
        // returns true and resets to 0.
        ++counter;

        if(counter > maxValue)
        {
            counter = 0;
            return true;
        }

        return false;
    }


    /// <summary>
    /// Checks if a position is within an area based on a distance measure.
    /// </summary>
    public static bool IsPositionWithinArea(Vector2 objectPosition, float areaSize, Vector2 locationPoint)
    {
        if(Vector2.Distance(objectPosition, locationPoint) <= areaSize)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if a position is within an area based on a distance measure of x and y axis.
    /// </summary>
    public static bool IsPositionWithinArea(Vector2 objectPosition, Vector2 areaSize, Vector2 locationPoint)
    {
        // areaSize is the full width and height of a box centred on objectPosition. Points on the
        // edge count as inside.
        var distanceFromX = new Vector2(objectPosition.x - areaSize.x / 2, objectPosition.y - areaSize.y /2 );
        var distancceToX = new Vector2(objectPosition.x + areaSize.x / 2, objectPosition.y + areaSize.y / 2);

        if(locationPoint.x >= distanceFromX.x && locationPoint.y >= distanceFromX.y && locationPoint.x <= distancceToX.x && locationPoint.y <= distancceToX.y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets the velocity in a given direction. If the value is negative, the obejct is moving in oppositie direction.
    /// </summary>
    public static float GetVelocityInDirection(Vector3 rigidBodyVelocity, Vector3 direction)
    {
        // Equals the speed along the direction only when direction has unit length; otherwise the
        // result is scaled by its length.
        return Vector3.Dot(rigidBodyVelocity, direction);
    }

    /// <summary>
    ///Extension method.Shuffles a list by using the Fisher-Yates alogrithm.
    /// </summary>
    public static void ShuffleList<T>(this IList<T> list)
    {
        var rng = new System.Random();

        int n = list.Count;
        while (n > 1)
        {
            n--;
            // k is drawn from [0, n], so each element can stay in place. Lists with fewer than two
            // items are left untouched.
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Gets the brigthness adjusted color by percentage. Percentage value is between 0 - 1. (Relative to 100%)
    /// </summary>
    public static Color GetBrigthnessAdjustedColorByPercentage(Color inputColor, float adjustmentPercentageValue)
    {
        float H;
        float S;
        float V;
        Color.RGBToHSV(inputColor, out H, out S, out V);
        // V is multiplied, so 0.5 halves the brightness. HSVToRGB returns alpha 1, so the input
        // alpha is not kept.
        V *= adjustmentPercentageValue;


        return Color.HSVToRGB(H, S, V);
    }

    /// <summary>
    /// Gets a readable font color based on a input backgorund color.
    /// </summary>
    public static Color GetReadableTextColorByComponentBackgroundColor(Color inputColor)
    {
        float H;
        float S;
        float V;
        Color.RGBToHSV(inputColor, out H, out S, out V);

        // Backgrounds with value 0.5 or brighter get black text, and darker ones get white.
        if (V >= 0.5f)
        {
            return Singleton<DataPlaceholder>.Instance.blackColor;
        }

        return Singleton<DataPlaceholder>.Instance.whiteColor;

    }

    /// <summary>
    /// Gets the canvas size on a Vector3.
    /// </summary>
    public static Vector3 GetRectTransformCanvasSize()
    {
        return new Vector3(Singleton<GameController>.Instance.canvasSize, Singleton<GameController>.Instance.canvasSize, Singleton<GameController>.Instance.canvasSize);
    }


    /// <summary>
    /// Gets a transparent color by a given value.
    /// </summary>
    public static Color GetTransparentColorByPercentage(Color inputColor, float transparencyPercentage)
    {
        Color newColor = inputColor;
        newColor.a = transparencyPercentage;
        return newColor;
    }

    /// <summary>
    /// Gets a 'BrightRed' to 'BrightGreen' lerp.
    /// </summary>
    public static Color BrightRedToGreenLerp(float lerp)
    {
        return Color.Lerp(Singleton<DataPlaceholderColors>.Instance.brightRedColor, Singleton<DataPlaceholderColors>.Instance.brightGreenColor, lerp);
    }

    /// <summary>
    /// Gets a 'FlatRed' to 'FlatGreen' lerp.
    /// </summary>
    public static Color FlatRedToGreenLerp(float lerp)
    {
        return Color.Lerp(Singleton<DataPlaceholderColors>.Instance.flatRedColor, Singleton<DataPlaceholderColors>.Instance.flatGreenColor, lerp);
    }

    /// <summary>
    /// Sets a RectTransform to an given aspect ratio.
    /// </summary>
    public static Vector3 SetRectTransformToAspectRatio(Vector3 values)
    {
        Vector2 v = new Vector2(Math.Abs(values.x), Math.Abs(values.y));
        Vector3 changeScale = Vector3.one;

        // Zero sizes are replaced by 1 so the ratio never divides by zero.
        if (v.x == 0)
        {
            v = new Vector2(1, v.y);
        }

        if (v.y == 0)
        {
            v = new Vector2(v.x, 1);
        }

        if (v.x != v.y)
        {

            // The longer axis is scaled by short/long. (200, 100) gives (0.5, 1, 1), and (100,
            // 400) gives (1, 0.25, 1).
            float dividend = Math.Min(v.x, v.y) / Math.Max(v.x, v.y);

            if (dividend > 0)
            {
                if (v.x > v.y)
                {
                    changeScale = new Vector3(1 * dividend, 1, 1);
                }
                else
                {
                    changeScale = new Vector3(1, 1 * dividend, 1);
                }
            }
            else
            {
                changeScale = new Vector3(1, 1, 1);
            }
        }
        else
        {
            changeScale = new Vector3(1, 1, 1);
        }

        return changeScale;
    }

    /// <summary>
    /// Converts an enum string to a readable string (aside from casing).
    /// </summary>
    public static string ConvertEnumStringToReadableString(string enumString)
    {
        var returnValue = string.Empty;

        for (int i = 0; i < enumString.Count(); i++)
        {
            // A space goes before each capital that is followed by a non-capital.
            // "SomewhatSatisfied" becomes " Somewhat Satisfied" with a leading space, and
            // "ATCTower" becomes "ATC Tower". A trailing capital is appended without a space.
            if (char.IsUpper(enumString[i]))
            {
                if (i + 1 < enumString.Length)
                {
                    if (!char.IsUpper(enumString[i + 1]))
                    {
                        returnValue = returnValue + " " + enumString[i];
                    }
                    else
                    {
                        returnValue += enumString[i];
                    }
                }
                else
                {
                    returnValue += enumString[i];
                }
            }
            else
            {
                returnValue += enumString[i];
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Converts a readable string into a string parseable by the Enum.Parse method.
    /// </summary>
    public static string ConvertReadableStringToEnumParseableString(string readableString)
    {
        var returnValue = string.Empty;

        for (int i = 0; i < readableString.Count(); i++)
        {
            // Removes every whitespace character, so the output of the readable conversion maps
            // back to the enum name.
            if (char.IsWhiteSpace(readableString[i]))
            {
                continue;
            }

            returnValue += readableString[i];
        }

        return returnValue;
    }

    /// <summary>
    /// Safe substring wrapper.
    /// </summary>
    public static string SafeSubstring(this string text, int start, int length)
    {
        // Never throws for a start at or past the end; a negative start still throws. With
        // "abcdef": (4, 10) gives "ef", and (6, 2) gives "".
        return text.Length <= start ? ""
            : text.Length - start <= length ? text.Substring(start)
            : text.Substring(start, length);
    }

    /// <summary>
    /// Rolls a chance to see if it happened.
    /// </summary>
    public static bool ChanceOccured(float chancePercentage)
    {
        //I know this code is redundant but it increases readability.
        if(RandomRangeF(0, 1) < chancePercentage)
        {
            return true;
        }

        return false;
    }
    #endregion 
    #region UI 

    /// <summary>
    /// Check if the mouse cursor is over a UI element.
    /// </summary>
    public static bool IsMouseOverGameObject()
    {
        if (EventSystem.current != null)
        {
            return EventSystem.current.IsPointerOverGameObject();
        }

        return false;
    }
    #endregion
    #region FILEMANAGEMENT

    /// <summary>
    /// Reads a file as a json file.
    /// </summary>
    public static string ReadFileToJson(string path)
    {
        var reader = new StreamReader(path);
        string jsonString = reader.ReadToEnd();
        reader.Close();

        return jsonString;
    }

    /// <summary>
    /// Writes a json file to a given path.
    /// </summary>
    public static void WriteFileAsJson(string json, string path)
    {
        // FileMode.Create truncates an existing file before writing.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(json);
            }
        }
    }

    /// <summary>
    /// Converts Json to class.
    /// </summary>
    public static T CreateFromJSON<T>(string jsonString)
    {
        // JsonUtility fills only serializable fields, and the JSON top level must be an object,
        // not an array.
        return JsonUtility.FromJson<T>(jsonString);
    }
    #endregion
    #region TIME


    /// <summary>
    /// Gets a DateTime from a string.
    /// </summary>
    public static DateTime GetDateTimeFromString(string timeString)
    {
        if(timeString != null && !timeString.Equals(string.Empty))
        {
            // The exact format and fixed culture make parsing independent of the system locale. A
            // string in any other shape throws FormatException. Null or empty returns
            // DateTime.MinValue.
            return DateTime.ParseExact(timeString, "yyyy-MM-dd HH:mm", ci);
        }

        return default(DateTime);
    }

    /// <summary>
    /// Gets string from DateTime using the desired format.
    /// </summary>
    public static string GetStringFromDateTime(DateTime time)
    {
        // Same pattern as GetDateTimeFromString, so output can be parsed back.
        return time.ToString("yyyy-MM-dd HH:mm");
    }

    /// <summary>
    /// Gets a TimeSpan from string.
    /// </summary>
    public static TimeSpan GetTimeSpanFromString(string timeString)
    {
       if(timeString != null && !timeString.Equals(string.Empty))
        {
            // TimeSpan.Parse follows the current culture and throws on malformed text. Null or
            // empty returns TimeSpan.Zero.
            return TimeSpan.Parse(timeString);
        }

        return default(TimeSpan);
    }

    /// <summary>
    /// Gets a string from a TimeSpan.
    /// </summary>
    public static string GetStringFromTimeSpan(TimeSpan time)
    {
        return time.ToString();
    }

    /// <summary>
    /// DateTime time based on the unit system
    /// </summary>
    public static string GetTimeBasedOnUnitSystem(DateTime time, bool useAMPM)
    {
        if (useAMPM)
        {
            // Invariant culture keeps the AM/PM designator in English regardless of locale.
            return time.ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }
        else
        {
            return time.ToString("HH:mm");
        }
    }

    /// <summary>
    /// Gets the actual date in 'ticks' / totaltimespan. 
    /// </summary>
    public static DateTime GetActualTodaysTime()
    {
        try
        {
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.microsoft.com");
            WebResponse myWebResponse = myHttpWebRequest.GetResponse();
            // The HTTP Date header is always GMT in this fixed RFC 1123 form. A response without
            // the header makes ParseExact throw, and only WebException is caught below.
            string dateTime = myWebResponse.Headers["date"];

            return DateTime.ParseExact(
                    dateTime,
                    "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                    CultureInfo.InvariantCulture.DateTimeFormat,
                    DateTimeStyles.AssumeUniversal);
        }
        catch (WebException)
        {
            // A fixed far-future date is returned when the request fails.
            return new DateTime(2100, 1, 1, 0, 0, 0);
        }
    }

    /// <summary>
    /// Gets a Enums.DayState from a datetime given as input.
    /// </summary>
    public static Enums.DayState GetDayStateFromDateTime(DateTime dateTime)
    {
        // The ranges are half-open, start included and end excluded, and together cover the whole
        // day. 10:00 is Forenoon, and 05:59 is Night.
        if (dateTime.TimeOfDay.CompareTo(morningTime) >= 0 && dateTime.TimeOfDay.CompareTo(forenoonTime) == -1)
        {
            return Enums.DayState.Morning;
        }

        if (dateTime.TimeOfDay.CompareTo(forenoonTime) >= 0 && dateTime.TimeOfDay.CompareTo(noonTime) == -1)
        {
            return Enums.DayState.Forenoon;
        }

        if (dateTime.TimeOfDay.CompareTo(noonTime) >= 0 && dateTime.TimeOfDay.CompareTo(afternoonTime) == -1)
        {
            return Enums.DayState.Noon;
        }

        if (dateTime.TimeOfDay.CompareTo(afternoonTime) >= 0 && dateTime.TimeOfDay.CompareTo(eveningTime) == -1)
        {
            return Enums.DayState.Afternoon;
        }

        if (dateTime.TimeOfDay.CompareTo(eveningTime) >= 0 && dateTime.TimeOfDay.CompareTo(nightTime) == -1)
        {
            return Enums.DayState.Evening;
        }

        if ((dateTime.TimeOfDay.CompareTo(nightTime) >= 0 || dateTime.TimeOfDay.CompareTo(morningTime) == -1))
        {
            return Enums.DayState.Night;
        }


        return Enums.DayState.Noon;
    }

    /// <summary>
    /// Gets a Enums.DayState from a TimeSpan given as input.
    /// </summary>
    public static Enums.DayState GetDayStateFromTimeSpan(TimeSpan time)
    {
        // Only the Hours component is used, so minutes and whole days are ignored. A span of 1 day
        // 7 h counts as Morning. A negative span has negative hours, matches no range, and falls
        // through to Noon.
        if (time.Hours >= morningTime.Hours && time.Hours < forenoonTime.Hours)
        {
            return Enums.DayState.Morning;
        }

        if (time.Hours >= forenoonTime.Hours && time.Hours < noonTime.Hours)
        {
            return Enums.DayState.Forenoon;
        }

        if (time.Hours >= noonTime.Hours && time.Hours < afternoonTime.Hours)
        {
            return Enums.DayState.Noon;
        }

        if (time.Hours >= afternoonTime.Hours && time.Hours < eveningTime.Hours)
        {
            return Enums.DayState.Afternoon;
        }

        if (time.Hours >= eveningTime.Hours && time.Hours < nightTime.Hours)
        {
            return Enums.DayState.Evening;
        }

        if ((time.Hours >= nightTime.Hours && time.Hours < 24) || (time.Hours >= 0 && time.Hours < morningTime.Hours))
        {
            return Enums.DayState.Night;
        }


        return Enums.DayState.Noon;
    }
    #endregion
    #region IMAGES 

    /// <summary>
    /// Loads an image and converts it into a sprite from a given file path.
    /// </summary>
    public static Sprite LoadImage(string filePath)
    {
        Sprite returnValue = null;

        if (File.Exists(filePath))
        {
            byte[] bytes = File.ReadAllBytes(filePath);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image. A
            // missing file returns null.
            Texture2D t = new Texture2D(2, 2);
            t.LoadImage(bytes);

            // The pivot is at the sprite's centre.
            returnValue = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), Vector2.one / 2);            
        }

        return returnValue;
    }

    private static Color[] newColors;
    private static Texture2D newText;

    /// <summary>
    /// Converst a sprite to a Texture2D by wrapping the spriets rect inside the texture
    /// </summary>
    public static Texture2D TextureFromSprite(Sprite sprite)
    {
        // Only the width is compared. A sprite whose rect matches the texture width returns the
        // sprite's own texture, not a copy.
        if (sprite.rect.width != sprite.texture.width)
        {
            newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            // GetPixels needs the source texture to be readable. Every call that reaches this
            // point allocates a new texture, even though the static field is reused.
            newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                    (int)sprite.textureRect.y,
                                                    (int)sprite.textureRect.width,
                                                    (int)sprite.textureRect.height);
            newText.SetPixels(newColors);
            newText.Apply();
            return newText;
        }
        else
            return sprite.texture;
    }
    #endregion
}
