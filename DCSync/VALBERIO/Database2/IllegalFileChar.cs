namespace VALBERIO.Database2
{
    /// <summary>
    /// What DbSafe.GetIllegalFileChar returns for a name with no illegal character.
    /// </summary>
    public static class IllegalFileChar
    {
        public const char None = '\0';
    }
}
