/*
 * Hashes the content bytes with MD5 when the authorization service is OAuth and with SHA-1
 * otherwise, returning HashUtil's string result.
 */
using Otimiza.Utils;
using System.Security.Cryptography;
using DALRAREL.Data;

namespace DALRAREL
{
    public class Hash
	{
		public static string CalculateFenterixHash(byte[] contentBytes, AuthorizationServicesEnum authorizationService)
		{
			string ret = string.Empty;

			if (authorizationService == AuthorizationServicesEnum.OAuth)
			{
				ret = HashUtil.CalculateMD5(contentBytes);
			}
			else
			{
				// Every non-OAuth service value reaches this SHA-1 branch.
				ret = HashUtil.CalculateHash(SHA1.Create(), contentBytes);
			}

			return ret;
		}
    }
}
