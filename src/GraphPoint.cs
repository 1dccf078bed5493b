namespace FenviRa
{
    /// <summary>
    /// One chart sample: slot 0 is the time, slot n the value of item n - 1.
    /// </summary>
    public class GraphPoint
    {
        public float[] value;
    }
}
