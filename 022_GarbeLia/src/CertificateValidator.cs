/*
 * Holds certificate details in string fields; its private constructor adds
 * OnServerCertificateValidationCallback to the static ServicePointManager validation callback only
 * when ValidateSsl returns true.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

sealed partial class CertificateValidator
{
	#region Fields

	static CertificateValidator _instance;

	string _password;
	string _effectiveDate;
	string _expiredDate;
	string _issuerDN;
	string _subjectDN;
	string _serial;
	string _hash;

	#endregion

	#region Construct

	CertificateValidator()
	{
		if (ValidateSsl())
			ServicePointManager.ServerCertificateValidationCallback += OnServerCertificateValidationCallback;
	}

	#endregion
}
