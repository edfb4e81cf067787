/*
 * Shared constants: the on-demand request endpoint with and without SSL, and a default domain key
 * and name.
 */
namespace VALMEBEX.WebSync.Core
{
	public class Constants
	{
		public const string OnDemandRequestUrl = "http://sync3.example/request.ashx";
		public const string OnDemandRequestUrlSsl = "https://sync3.example/request.ashx";
		public const string DefaultDomainKey = "11111111-1111-1111-1111-111111111111";
		public const string DefaultDomainName = "localhost";
	}
}
