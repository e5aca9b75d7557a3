namespace DoozyUI
{
    /// <summary>
    /// Type associated with the TypeOfSound enum. Specifies the sound type for UIButtons and UIElements – which include every element(not button) that can be shown – hidden from code. (UIElements)
    /// </summary>
    public enum SoundType
    {
        /// <summary>
        /// Allow any sound to be played
        /// </summary>
        All,

        /// <summary>
        /// Allow UIButtons sounds only
        /// </summary>
        UIButtons,

        /// <summary>
        /// Allow UIElements sounds only
        /// </summary>
        UIElements
    }
}
