public struct COMPENSATE_PANEL
{
    public struct STATE
    {
        /// <summary>
        /// DEFAULT is 0, the value of any unset int state.
        /// </summary>
        public const int DEFAULT                    = 0x00000000;
        public const int GET_REWARD                 = 0x00000001;
    }
}
