namespace Meldera.Extensibility.ApiClient.Delegates
{
    /// <summary>
    /// Called when the token server refuses to renew the access token: the user revoked the application's access.
    /// </summary>
    public delegate void AccessRevokedDelegate();
}
