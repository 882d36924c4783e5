/*
 * Checks a license document's XML signature against a certificate embedded as a resource, then
 * strips the signature and deserializes the rest into a License. Both GetVerified overloads run
 * the same steps in order: find the first Signature element, check its key info, verify the
 * signature with the certificate's public key, remove the signature node, build a serializer and
 * deserialize. They differ only in how the serializer version is chosen and how types are
 * imported. A failed check throws SecurityException before the document is changed.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Ralranor.Infrastructure;
using Ralranor.Resources;
using Ralranor.Serialization;

namespace Ralranor.Licensing
{
	public static class Validator
	{
		/// <summary>
		/// Loaded from the embedded resource on first access and reused afterwards.
		/// </summary>
		private static X509Certificate2 _Certificate;

		private static X509Certificate2 Certificate
		{
			get
			{
				return _Certificate ?? (_Certificate = new X509Certificate2(ResourceHelper.GetData(@"Systemtechnik Lizenzierung.cer", typeof(Validator).Namespace)));
			}
		}

		public static License GetVerified(XmlDocument licenseDocument, A<TxSerializationConfig> loadConfigAction)
		{
			var signedXml = new SignedXml(licenseDocument);
			// Only the first Signature element is used; indexing an empty node list yields null,
			// which the next line turns into an exception.
			var signatureNode = (XmlElement)licenseDocument.GetElementsByTagName("Signature")[0];
			if (signatureNode == null) throw new SecurityException("Die Lizenzdatei ist nicht signiert!");
			signedXml.LoadXml(signatureNode);
			CheckKeyInfo(signedXml.KeyInfo);
			// Verification uses the embedded certificate's key, not any key carried in the
			// signature, so CheckKeyInfo only checks that the signature names this certificate.
			if (!signedXml.CheckSignature(Certificate.PublicKey.Key)) throw new SecurityException("Die Signatur der Lizenzdatei ist ungültig!");
			// RemoveChild on the root requires the signature to be a direct child of the root
			// element.
			licenseDocument.DocumentElement.RemoveChild(signatureNode); // We really need to do this, because the signature will not match anymore during deserialization automatically
			// Reads the version stored on the root element; when that gives null, V1 is used.
			var version = TxSerializer.GetVersion<Version>(licenseDocument.DocumentElement);
			var serializer = new TxSerializerFactory(c =>
			{
				c.ImportFromAssembly(typeof(License).Assembly, typeof(Version));
				// The caller's action runs after the assembly import, so it sees the imported
				// configuration.
				loadConfigAction.Invoke(c);
			}).CreateSerializer(version ?? Version.V1);
			var license = serializer.Deserialize<License>(licenseDocument);
			return license;
		}

		public static License GetVerified(XmlDocument licenseDocument, Version version, A<TxSerializationConfig> loadConfigAction)
		{
			var signedXml = new SignedXml(licenseDocument);
			var signatureNode = (XmlElement)licenseDocument.GetElementsByTagName("Signature")[0];
			if (signatureNode == null) throw new SecurityException("Die Lizenzdatei ist nicht signiert!");
			signedXml.LoadXml(signatureNode);
			CheckKeyInfo(signedXml.KeyInfo);
			if (!signedXml.CheckSignature(Certificate.PublicKey.Key)) throw new SecurityException("Die Signatur der Lizenzdatei ist ungültig!");
			licenseDocument.DocumentElement.RemoveChild(signatureNode); // We really need to do this, because the signature will not match anymore during deserialization automatically
			var serializer = new TxSerializerFactory(c =>
			{
				// This overload takes the version from the caller and imports License and its
				// dependencies instead of the whole assembly.
				c.ImportFromTypeIncludingDependencies<License, Version>();
				loadConfigAction.Invoke(c);
			}).CreateSerializer(version);
			var license = serializer.Deserialize<License>(licenseDocument);
			return license;
		}

		private static void CheckKeyInfo(KeyInfo keyInfo)
		{
			if (keyInfo == null) throw new SecurityException("Die Signatur konnte nicht geprüft werden! Die Schlüsselinformationen stehen nicht zur Verfügung!");
			var hasValidKeyInfo = false;
			// Only KeyInfoX509Data clauses are checked. Each one must carry the certificate's
			// issuer and serial and list its subject, and at least one such clause must exist.
			foreach (var keyInfoClause in keyInfo)
			{
				var keyInfoX509Data = keyInfoClause as KeyInfoX509Data;
				if (keyInfoX509Data == null) continue;
				// Certificate.SerialNumber is hexadecimal, while the signature holds a decimal
				// serial, so it is converted before comparing; for example, 1A becomes 26.
				var issuerNameValid = keyInfoX509Data.IssuerSerials.Cast<X509IssuerSerial>().Any(issuerSerial => issuerSerial.IssuerName == Certificate.Issuer && issuerSerial.SerialNumber == new BigInteger(Certificate.SerialNumber, 16).ToString(10));
				if (!issuerNameValid) throw new SecurityException("Die Signatur konnte nicht geprüft werden! Die Schlüsselinformationen stimmen nicht!");
				var subjectNameValid = keyInfoX509Data.SubjectNames.Cast<string>().Any(name => name == Certificate.Subject);
				if (!subjectNameValid) throw new SecurityException("Die Signatur konnte nicht geprüft werden! Die Schlüsselinformationen stimmen nicht!");
				hasValidKeyInfo = true;
			}
			if (!hasValidKeyInfo) throw new SecurityException("Die Signatur konnte nicht geprüft werden! Die Schlüsselinformationen stimmen nicht!");
		}
	}
}
