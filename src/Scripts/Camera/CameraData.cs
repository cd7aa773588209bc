using UnityEngine;

/// <summary>
/// Serialized by Unity, so inspector edits write the private fields directly and skip the clamps in
/// the property setters below.
/// </summary>
[System.Serializable]
public class CameraData
{
    [SerializeField]
    private float _horizontalAngle;
    [SerializeField]
    private float _verticalAngle;
    [SerializeField]
    private float _distance = 1.0f;
    [SerializeField]
    private CameraTypeEnum _cameraType = CameraTypeEnum.AroundSourceWorld;
    [SerializeField]
    private float _anglePerHeight = 100.0f;
    [SerializeField]
    private Vector3 _sourceOffset = GeneralMath.VECTOR3_ZERO;
    [SerializeField]
    private Vector3 _targetOffset = GeneralMath.VECTOR3_ZERO;

    /// <summary>
    /// Property for the Distance - getter will return the Distance, 
    /// Setter standard setter
    /// </summary>
    public float Distance
    {
        get
        {
            return _distance;
        }
        set
        {
            // Zero or negative input is stored as 0.001, so Distance never reaches zero.
            _distance = Mathf.Max(0.001f, value);
        }
    }

    /// <summary>
    /// Property for the VerticalAngle - getter will return the VerticalAngle, 
    /// Setter standard setter
    /// </summary>
    public float VerticalAngle
    {
        get
        {
            return _verticalAngle;
        }
        set
        {
            // The value is clamped, not wrapped: -10 is stored as 0 and 370 as 359.9999. Callers
            // therefore normalise to [0, 360) before assigning, and 360 itself is never stored.
            _verticalAngle = Mathf.Clamp(value, 0.0f, 359.9999f);
        }
    }

    /// <summary>
    /// Property for the HorizontalAngle - getter will return the HorizontalAngle, 
    /// Setter standard setter
    /// </summary>
    public float HorizontalAngle
    {
        get
        {
            return _horizontalAngle;
        }
        set
        {
            // Same clamp as VerticalAngle. A raw sum like 350 + 20 must be normalised first, or it
            // pins at 359.9999.
            _horizontalAngle = Mathf.Clamp(value, 0.0f, 359.9999f);
        }
    }

    /// <summary>
    /// Property for the CameraType - getter will return the CameraType, 
    /// Setter standard setter
    /// </summary>
    public CameraTypeEnum CameraType
    {
        get
        {
            return _cameraType;
        }
        set
        {
            _cameraType = value;
        }
    }

    /// <summary>
    ///  Property for the AnglePerHeight - getter will return the AnglePerHeight, 
    /// Setter standard setter
    /// </summary>
    public float AnglePerHeight
    {
        get
        {
            return _anglePerHeight;
        }
        set
        {
            // Values below 1 are stored as 1.
            _anglePerHeight = Mathf.Max(1, value);
        }
    }

    /// <summary>
    /// Property for the TargetOffset - getter will return the TargetOffset, 
    /// Setter standard setter
    /// </summary>
    public Vector3 TargetOffset
    {
        get
        {
            return _targetOffset;
        }
        set
        {
            _targetOffset = value;
        }
    }

    /// <summary>
    /// Property for the SourceOffste - getter will return the SourceOffset, 
    /// Setter standard setter
    /// </summary>
    public Vector3 SourceOffset
    {
        get
        {
            return _sourceOffset;
        }
        set
        {
            _sourceOffset = value;
        }
    }

    /// <summary>
    ///  Method for grabbing the current direction in vectorial form, based on the 
    ///  vertical and the horizontal angle determined by this <c>Camera Data</c>
    /// </summary>
    /// <returns>The Direction Vector</returns>
    public Vector3 GetDirection()
    {
        // Vertical is pitch about X and horizontal is yaw about Y. Under Unity's rotation
        // convention a positive pitch tilts forward downwards, so 30 looks 30 degrees down and 330
        // looks 30 degrees up.
        return Quaternion.Euler(VerticalAngle, HorizontalAngle, 0.0f) * GeneralMath.VECTOR3_FORWARD;
    }

    /// <summary>
    /// Given a <c>value</c>, a <c>wrap</c> value, this method will make sure that <c>value</c> is still
    /// in the bounds of the <c>wrap</c> bounds
    /// </summary>
    /// <param name="value">The <c>value</c> to us in the bunds of <c>wrap</c></param>
    /// <param name="wrap">The wrap span</param>
    /// <returns>The unwrapped value</returns>
    private float UnWrapValue(float value, float wrap)
    {
        // Strips whole wraps while keeping the sign. Positive results land in (0, wrap] and
        // negative ones in [-wrap, 0). Example: 725 with wrap 360 becomes 5, while 360 stays 360
        // because the loop only runs while the ratio exceeds 1.
        if (value == 0)
        {
            return value;
        }

        // With a zero wrap the ratio would be infinite, and subtracting zero would never end the
        // loop.
        if (wrap == 0)
        {
            return value;
        }

        // Only the sign of value picks the direction; a negative wrap is treated as its magnitude.
        wrap = Mathf.Abs(wrap);

        if (value > 0.0f)
        {
            for (float divisor = value / wrap; divisor > 1.0f; divisor = value / wrap)
            {
                value -= wrap;
            }
            return value;
        }
        else
        {
            for (float divisor = value / wrap; divisor < -1.0f; divisor = value / wrap)
            {
                value += wrap;
            }
            return value;
        }

    }

    /// <summary>
    /// A method used to get the vertical and horizontal angles for coordinates used to calculate the
    /// positions for the target and source when the camera rotates in the <c>AroundWorldAnd...</c> camera types
    /// </summary>
    /// <param name="value"> A <c>value</c> to wrap in the constraints</param>
    /// <param name="currentVal">The CurrentVal of the Camera DATA</param>
    /// <param name="Min">Constraint value, min</param>
    /// <param name="Max">Constraint value, max</param>
    /// <param name="looped">Whether the angle is Looped for this <c>value</c></param> 
    /// <param name="outside">Whether camera angle is out of bounds</param> 
    /// <returns>The final angle</returns>
    private float GetFinalAngle(float value, float currentVal, float Min, float Max, bool looped, bool outside)
    {
        // Inside mode allows [Min, Max]. Outside mode allows the arc from Max up through 360 to
        // Min, handled as [Max, Min + 360]. The result may leave [0, 360), so callers normalise
        // it.
        float result = 0.0f;
        if (outside)
        {
            // Values at or below Min are lifted by 360 so they sit in the shifted range. Example:
            // with Min 30 and Max 330, a current of 10 becomes 370, inside [330, 390].
            if (currentVal <= Min)
                currentVal += 360.0f;
            if (looped)
            {
                // In looped mode, overshoot past one end re-enters from the other. Continuing the
                // example with value 30: the sum 400 exceeds 390 by 10, giving 340.
                value = UnWrapValue(value, Min + 360.0f - Max);
                float sum = currentVal + value;
                if (sum > Min + 360.0f)
                {
                    result = Max + (sum - (Min + 360.0f));
                }
                else if (sum < Max)
                {
                    // Dropping below Max re-enters just under Min, written unshifted. Example:
                    // current 335 plus -10 gives 325, five under Max, so the result is 25.
                    result = Min - (Max - sum);
                }
                else
                {
                    result = sum;
                }
            }
            else
            {
                result = Mathf.Clamp(currentVal + value, Max, Min + 360.0f);
            }
        }
        else
        {
            if (looped)
            {
                // Example: Min 10, Max 100, current 90, value 30 gives 120. That is 20 past Max,
                // so the result is 30.
                value = UnWrapValue(value, Max - Min);
                float sum = currentVal + value;
                if (sum > Max)
                {
                    result = Min + (sum - Max);
                }
                else if (sum < Min)
                {
                    result = Max - (Min - sum);
                }
                else
                {
                    result = sum;
                }
            }
            else
            {
                result = Mathf.Clamp(currentVal + value, Min, Max);
            }
        }

        return result;
    }

    /// <summary>
    /// Method that serves an update with no constraint - will allow to make a radical change in rotation
    /// (Generally used when there is no <c>CameraDataConstrain</c> attached to the managing camera)
    /// </summary>
    /// <param name="angleXAdd">The angle to add for Horizontal angle</param>
    /// <param name="angleYAdd">The angle to add for Vertical angle</param>
    public void UpdateWithoutConstraint(float angleXAdd, float angleYAdd)
    {
        // Each delta is reduced to within ±360 before adding. A zero delta skips its axis, so that
        // angle is not rewritten.
        if (angleXAdd != 0.0f)
        {
            angleXAdd = UnWrapValue(angleXAdd, 360);
            HorizontalAngle = HelperFunctions.SimpleAngleNormalizationDEG(HorizontalAngle + angleXAdd);
        }

        if (angleYAdd != 0.0f)
        {
            angleYAdd = UnWrapValue(angleYAdd, 360);
            VerticalAngle = HelperFunctions.SimpleAngleNormalizationDEG(VerticalAngle + angleYAdd);
        }
    }

    /// <summary>
    /// Method that serves an update with constraint - will allow to smoothly change the rotation
    /// between the <c>CameraDataConstrains </c> of the managing camera
    /// </summary>
    /// <param name="angleXAdd">The angle to add for Horizontal angle</param>
    /// <param name="angleYAdd">The angle to add for Vertical angle</param>
    /// <param name="constraint">The <c>CameraDataConstrains</c></param>
    public void UpdateWithConstraint(float angleXAdd, float angleYAdd, CameraDataConstrain constraint)
    {
        // A null constraint behaves like the unconstrained update, whereas the setAnglesIfPossible
        // methods ignore a null constraint.
        if (constraint == null)
        {
            // If there is no constraint - revert back to UpdateWithoutConstraint
            UpdateWithoutConstraint(angleXAdd, angleYAdd);
            return;
        }
        
        if ((angleXAdd != 0.0f) && (constraint.HorizontalSpan != 0.0f))
        {
            // The Horizontal angle will be altered only if the is any horizontal rotation and the span is noton O
            angleXAdd = UnWrapValue(angleXAdd, 360);
            // finalAngle can be negative or above 360 from the looped and outside branches.
            // Normalising it before the clamped setter keeps it from pinning at 0 or 359.9999.
            float finalAngle = GetFinalAngle(angleXAdd, HorizontalAngle, constraint.AngleHorizontalMin, constraint.AngleHorizontalMax, constraint.AngleHorizontalLooped, constraint.AngleHorizontalOutside);

            HorizontalAngle = HelperFunctions.SimpleAngleNormalizationDEG(finalAngle);
        }

        if (angleYAdd != 0 && constraint.VerticalSpan != 0.0f)
        {
             // The Vertical angle will be altered only if the is any vertical rotation and the span is noton O
            angleYAdd = UnWrapValue(angleYAdd, 360);
            float finalAngle = GetFinalAngle(angleYAdd, VerticalAngle, constraint.AngleVerticalMin, constraint.AngleVerticalMax, constraint.AngleVerticalLooped, constraint.AngleVerticalOutside);
            
            VerticalAngle = HelperFunctions.SimpleAngleNormalizationDEG(finalAngle);
        }

    }

    /// <summary>
    /// Method for modifing the <c>passed value</c> and forcing it to be valid within the <c>constrains</c>
    /// </summary>
    /// <param name="value">The value to constraint</param>
    /// <param name="Min">Constraint min</param>
    /// <param name="Max">Constraint max</param>
    /// <param name="outside">Whether or not the angle is outside</param>
    /// <returns>The constrained angle</returns>
    private float GetConstrainedAngle(float value, float Min, float Max, bool outside)
    {
        // Outside mode: valid angles are <= Min or >= Max. A value between them snaps to the
        // nearer bound, judged by the midpoint. Example: with Min 30 and Max 330, the value 100 is
        // below the midpoint 180, so 30 is returned.
        if (outside)
        {
            if (value >= Max || value <= Min)
            {
                return value;
            }
            // if close to min, clamp to min
            // if close to max, clamp to max
            float average = (Min + Max) / 2.0f;
            if (value <= average)
            {
                return Min;
            }
            else
            {
                return Max;
            }
        }
        else
        {
            if (value >= Min && value <= Max)
            {
                return value;
            }
            // Inside mode: an out-of-range value is placed on the forbidden arc from Max to Min +
            // 360 and snapped to the nearer end. Example: with Min 10 and Max 100, 200 is below
            // the midpoint 235 and returns 100, while 5 becomes 365 and returns 10.
            float temp = value <= Min ? value + 360.0f : value;
            float average = (Min + 360.0f + Max) / 2.0f;
            if (temp <= average)
            {
                return Max;
            }
            else
            {
                return Min;
            }
        }
    }

    /// <summary>
    /// Method that functions as a setter to the <c>HorizontalAngle</c> value
    /// </summary>
    /// <param name="value">The new angle value to set</param>
    /// <param name="constraint">The <c>CameraDataConstrain</c> for the new value that needs to be set </param>
    public void setAnglesIfPossibleRangeHorizontal(float value, CameraDataConstrain constraint)
    {
        // Assigns only when the value already satisfies the constraint. A valid value comes back
        // from GetConstrainedAngle unchanged, so exact equality holds. A null constraint or a
        // rejected value leaves the angle as it was.
        if ((constraint != null) && (value == GetConstrainedAngle(value, constraint.AngleHorizontalMin, constraint.AngleHorizontalMax, constraint.AngleHorizontalOutside)))
        {
            HorizontalAngle = value;
        }
    }

    /// <summary>
    /// Method that functions as a setter to the <c>VertivaleAngle</c> value
    /// </summary>
    /// <param name="value">The new angle value to set</param>
    /// <param name="constraint">The <c>CameraDataConstrain</c> for the new value that needs to be set </param>
    public void setAnglesIfPossibleRangeVertical(float value, CameraDataConstrain constraint)
    {
        if ((constraint != null) && (value == GetConstrainedAngle(value, constraint.AngleVerticalMin, constraint.AngleVerticalMax, constraint.AngleVerticalOutside)))
        {
            VerticalAngle = value;
        }
    }

    /// <summary>
    /// Method for ensuring the consistency between the angles and the constrains
    /// </summary>
    /// <param name="constraint">The constraint</param>
    public void SetConsistentWithConstraint(CameraDataConstrain constraint)
    {
        // A null constraint leaves both angles unchanged.
        if (constraint == null)
        {
            return;
        }

        float value = GetConstrainedAngle(HorizontalAngle, constraint.AngleHorizontalMin, constraint.AngleHorizontalMax, constraint.AngleHorizontalOutside);
        HorizontalAngle = HelperFunctions.SimpleAngleNormalizationDEG(value);

        value = GetConstrainedAngle(VerticalAngle, constraint.AngleVerticalMin, constraint.AngleVerticalMax, constraint.AngleVerticalOutside);
        VerticalAngle = HelperFunctions.SimpleAngleNormalizationDEG(value);
    }
}
