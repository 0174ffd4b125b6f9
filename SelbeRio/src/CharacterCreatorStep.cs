using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for one page of the avatar creator. Subclasses report every change through
/// dispatchChangeEvent, and the owner calls CleanUp when moving between steps.
/// </summary>
public abstract class CharacterCreatorStep : MonoBehaviour
{
    /// <summary>
    /// Different types of props supported by the Character Creator.
    /// </summary>
    public enum PropType
    {
        /// <summary>
        /// The numbers are explicit because HeadCustomizerStep casts PartCategory values straight
        /// to PropType. Each part entry must keep the same number as its category, and GENDER,
        /// SKIN_COLOR and BODY_SLIDER sit at 51-53, away from the part numbers.
        /// </summary>
        GENDER = 51,
        TATTOO = 12,
        SKIN_COLOR = 52,
        BODY_SLIDER = 53,
        HAIR = 7,
        FACIAL_HAIR = 5,
        EYEBROWS = 3,
        EYES = 4,
        NOSE = 10,
        MOUTH = 9,
        HELMET = 8,
        CHESTPIECE = 0,
        PANTS = 11,
        GLOVES = 6,
        BOOTS = 1,
        CLOAK = 15
    }

    /// <summary>
    /// Class to hold all possible information for all of the PropTypes supported by the CharacterCreatorStep and their subclasses.
    /// </summary>
    public class PropValue
    {
        // Used to hold all of the single value properties in a step
        // android will stop unboxing with unsafe type cast operation
        #region Values
        /// <summary>
        /// Used for single vaue float properties (body sliders).
        /// </summary>
        private float floatVal;

        /// <summary>
        /// Used for single value string properties (eg: head piece name or whether or not to show it)
        /// </summary>
        private string stringVal;
        #endregion
        #region Values2
        /// <summary>
        /// Used for multi-value float properties (colors and colored props).
        /// </summary>
        private float[] floatVals;
        /// <summary>
        /// Get/set the first color on this prop.
        /// </summary>
        public Color color1;
        /// <summary>
        /// Set/get the second color on this prop.
        /// </summary>
        public Color color2;
        /// <summary>
        /// Get/set the third color on this prop.
        /// </summary>
        public Color color3;
        #endregion

        /// <summary>
        /// Set the single value relating to this prop.
        /// </summary>
        /// <typeparam name="T">The value being set for this prop.</typeparam>
        /// <param name="val">The new value of this prop (eg: color, string, or single float)</param>
        public void SetValue<T>(T val)
        {
            // This branches on T as written at the call, not on the runtime value. SetValue(3)
            // infers T as int and throws, so floats must be passed as 3f. A null string or array
            // is stored as null.
            if (typeof(T) == typeof(float))
                this.floatVal = (float)Convert.ToDouble(val);
            else if (typeof(T) == typeof(string))
                this.stringVal = val as string;
            else if (typeof(T) == typeof(float[]))
                this.floatVals = val as float[];
            else
                throw new Exception("Invalid type");
        }

        /// <summary>
        /// Return the single property value associated with this prop.
        /// </summary>
        /// <typeparam name="T">The value being retrieved for this prop.</typeparam>
        /// <returns>The value of the prop (eg: color, string, or single float)</returns>
        public T GetValue<T>()
        {
            // The stored field is boxed and then unboxed to T, so T must be exactly float, string
            // or float[]. A field that was never set comes back as 0 or null.
            if (typeof(T) == typeof(float))
                return (T)((object)this.floatVal);
            else if (typeof(T) == typeof(string))
                return (T)((object)this.stringVal);
            else if (typeof(T) == typeof(float[]))
                return (T)((object)this.floatVals);
            else
                throw new Exception("Invalid type");
        }

        /// <summary>
        /// Return a color based on the index. This only applies to CharacterPropTypes that have more than 1 color.
        /// </summary>
        /// <param name="colorIndex">The index of the color value.</param>
        /// <returns>The color corresponding to the index (eg: for HAIR prop type index 0 = color1 (hair color) index 1 = color2 (cap color))</returns>
        public Color getColor(int colorIndex)
        {
            // Indices 0-2 map to color1..color3. A colour that was never assigned comes back as
            // default Color, which is all zeros and fully transparent.
            switch (colorIndex)
            {
                case 0:
                    return color1;
                case 1:
                    return color2;
                case 2:
                    return color3;
                default:
                    throw new Exception("Invalid color index!");
            }
        }
    }

    /// <summary>
    /// Convenience method to determine if a particular (multi-color) property has more than one color.
    /// </summary>
    /// <param name="type">The prop to check</param>
    /// <returns>Whether or not the property has more than one color.</returns>
    public static bool isMultiColor(PropType type)
    {
        // Only equipment types count as multi-colour. Head parts, TATTOO and the non-part types
        // return false. A new array is built on every call.
        return Array.IndexOf(new[] { PropType.HELMET, PropType.CHESTPIECE, PropType.PANTS, PropType.GLOVES, PropType.BOOTS, PropType.CLOAK }, type) != -1;
    }

    /// <summary>
    /// The current steps sprite renderer. This is how the user sees it in the 'Customized Avatar!' preview panel.
    /// </summary>
    public SpriteRenderer stepRenderer;

    /// <summary>
    /// Perform cleanup of the step. This is almost always called when moving between the steps.
    /// </summary>
    public abstract void CleanUp();

    /// <summary>
    /// Event called when a prop is changed on the current step.
    /// </summary>
    public event UnityAction<PropType, PropValue> PropertyChanged;
    /// <summary>
    /// Dispatch a change event to all listeners.
    /// </summary>
    /// <param name="type">The type of prop changed.</param>
    /// <param name="value">The value of the prop changed.</param>
    protected void dispatchChangeEvent(PropType type, PropValue value)
    {
        // The event is null while nobody is subscribed, so it must be checked before it is
        // invoked.
        if (PropertyChanged != null)
            PropertyChanged(type, value);
    }

}
