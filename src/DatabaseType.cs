namespace CommonClass
{
    /// <summary>
    /// The kinds of database that ClsDataFactory connects to, named by the "DatabaseType" setting
    /// and by a provider's ProviderType.
    /// </summary>
    public enum DatabaseType
    {
        Access,
        Excel,
        SQLServer,
        Oracle
    }
}
