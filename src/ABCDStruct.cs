/// <summary>
/// Holds four unsigned 32-bit values, A to D, as public mutable fields.
/// </summary>
internal struct ABCDStruct
{
        public uint A;
        public uint B;
        public uint C;
        public uint D;
}
