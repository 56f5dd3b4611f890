/*
 * Creates a self-signed root authority certificate from a new RSA key, signed with SHA-256 and
 * PKCS#1, and valid from now for one hundred years.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GalvoTra.Client.BackupEngine;

public static class TlsUtils
{
	public static X509Certificate2 CreateRootCertificate()
	{
		using var rsa = RSA.Create();

		var request = new CertificateRequest(
			subjectName: "CN=GalvoTraHostCA",
			key: rsa,
			hashAlgorithm: HashAlgorithmName.SHA256,
			padding: RSASignaturePadding.Pkcs1);

		request.CertificateExtensions.Add(new X509KeyUsageExtension(
			X509KeyUsageFlags.KeyCertSign,
			critical: false));

		// Marks the certificate as an authority; because hasPathLengthConstraint is false, the
		// zero path length is ignored.
		request.CertificateExtensions.Add(new X509BasicConstraintsExtension(
			certificateAuthority: true,
			hasPathLengthConstraint: false,
			pathLengthConstraint: 0,
			critical: false));

		var notBefore = DateTimeOffset.Now;
		var notAfter = DateTimeOffset.Now.AddYears(100);
		return request.CreateSelfSigned(notBefore, notAfter);
	}
}
