namespace Packet
{
    /// <summary>
    /// GState bits as the camera names them; the values are MiroZa.CGS's masks.
    /// </summary>
    public static class ObjectState
    {
        public const long STATE_DIE = (long)MiroZa.CGS.CGSF_DEAD;
        public const long STATE_INVISIBLE = (long)MiroZa.CGS.CGSF_INVISIBLE_GM;
    }
}
