/*
 * Lists five authorization service kinds with explicit values zero through four.
 */
namespace DALRAREL.Data
{
    public enum AuthorizationServicesEnum
    {
        OWS = 0,
        OWS2 = 1,
        OWT = 2,
        OTM = 3,
        OAuth = 4
    }
}
