using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

sealed partial class CertificateValidator
{
	#region Private Methods

	/// <summary>
	/// The callback is needed only when a certificate hash to pin is known.
	/// </summary>
	bool ValidateSsl()
	{
		return !string.IsNullOrEmpty(_hash);
	}

	/// <summary>
	/// Accepts a server certificate that passes the system's checks and carries the pinned hash.
	/// </summary>
	bool OnServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == SslPolicyErrors.None && certificate != null
			&& string.Equals(certificate.GetCertHashString(), _hash, StringComparison.OrdinalIgnoreCase);
	}

	#endregion
}
