namespace MimeBex
{
    /// <summary>
    /// Information about specific video poker game
    /// </summary>
    public enum VP_VARIANT
    {
        /// <summary>
        /// Jacks or better machine
        /// </summary>
        MACHINE_JACKSORBETTER,

        /// <summary>
        /// Deuces wild machine
        /// </summary>
        MACHINE_DEUCESWILD,

        /// <summary>
        /// Double bonus machine
        /// </summary>
        MACHINE_DOUBLEBONUS,

        /// <summary>
        /// Aces and eights machine
        /// </summary>
        MACHINE_ACESEIGHTS,

        /// <summary>
        /// Deuces and jokers wild machine
        /// </summary>
        MACHINE_DEUCESJOKERSWILD,

        NONE
    }
}
