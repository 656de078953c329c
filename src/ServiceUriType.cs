/*
 * Two kinds of service address: Service is zero and Application is one.
 */
namespace DALRAREL
{
    public enum ServiceUriType
    {
        Service = 0x00,
        Application = 0x01
    }
}
