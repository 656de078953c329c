namespace DALRAREL
{
    /// <summary>
    /// Define o serviço de autorização usado pelo cliente.
    /// </summary>
    public enum AuthorizationServiceType
    {
        Fenterix = 0,
        AmazonWebService = 1
    }
}
