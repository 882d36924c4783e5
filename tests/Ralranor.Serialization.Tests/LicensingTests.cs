/*
 * Tests licence handling: a License tree round-trips through the TxSerializer, feature expiry
 * follows an injected clock, and unsigned or wrongly signed documents are refused. The serializer
 * writes the License to XML and reads it back. Provider then filters the approved features by the
 * time from the context. Validator.GetVerified is the entry point for signature checks, and it
 * throws SecurityException.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Ralranor.Licensing;
using Ralranor.Licensing.DataRetrieval;
using Xunit;
using Version = Ralranor.Licensing.Version;

namespace Ralranor.Serialization.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// The clock is fixed and can be changed between calls. The test moves Now after Provider
        /// has been built, which shows that Provider reads the time on every GetApproved call.
        /// </summary>
        private class FixedTime : ITimeProvider
        {
            public DateTime Now;

            public DateTime GetTime()
            {
                return Now;
            }
        }

        private static TxSerializer CreateSerializer()
        {
            // The serializer for Version.V1 knows every Tx type from the licensing assembly, with
            // Version as the version enum.
            return new TxSerializerFactory(c => c.ImportFromAssembly(typeof(License).Assembly, typeof(Version)))
                .CreateSerializer(Version.V1);
        }

        private static License CreateLicense()
        {
            // The single feature is valid until 2030-01-01, which the expiry test works against.
            var feature = new Feature
                              {
                                  Name = "Weichen",
                                  Description = "Weichen stellen",
                                  Restrictions = new Restrictions {ValidTo = new DateTime(2030, 1, 1)}
                              };
            return new License
                       {
                           Timestamp = new DateTime(2025, 6, 1, 12, 30, 0),
                           Licensee = new Licensee {Name = "Muster"},
                           Modules = new[]
                                         {
                                             new Module
                                                 {
                                                     Name = "Stellwerk",
                                                     Description = "Stellwerk",
                                                     SubModules = new[]
                                                                      {
                                                                          new SubModule
                                                                              {
                                                                                  Name = "Basis",
                                                                                  Description = "Basis",
                                                                                  Features = new FeatureBase[] {feature}
                                                                              }
                                                                      }
                                                 }
                                         }
                       };
        }

        [Fact]
        public void LicenceBehindTheCheckRoundTripsAndExpiresWithTheTimeProvider()
        {
            var serializer = CreateSerializer();
            // The licence is read back from its serialized XML, so everything after this point
            // works on the deserialized copy.
            var license = serializer.Deserialize<License>(serializer.Serialize(CreateLicense(), null));

            Assert.Equal(new DateTime(2025, 6, 1, 12, 30, 0), license.Timestamp);
            // The feature array is declared as FeatureBase, but the concrete Feature type has to
            // survive the round trip.
            var feature = Assert.IsType<Feature>(license.Modules[0].SubModules[0].Features.Single());
            Assert.Equal(new DateTime(2030, 1, 1), feature.Restrictions.ValidTo);

            var time = new FixedTime {Now = new DateTime(2029, 12, 31)};
            var provider = new Provider(license, new Context {TimeProvider = time}, c => { });
            // On 2029-12-31 the feature is still approved.
            Assert.Single(provider.GetApproved().Single().SubModules[0].Features);
            time.Now = new DateTime(2030, 1, 2);
            // On 2030-01-02 the feature is past ValidTo and is dropped. The module and submodule
            // stay, so only the features list becomes empty.
            Assert.Empty(provider.GetApproved().Single().SubModules[0].Features);
        }

        [Fact]
        public void UnsignedLicenceIsRefused()
        {
            var document = CreateSerializer().Serialize(CreateLicense(), null);

            // Serialize adds no signature, so the validator refuses the document before any other
            // check.
            var ex = Assert.Throws<SecurityException>(() => Validator.GetVerified(document, c => { }));
            Assert.Contains("nicht signiert", ex.Message);
        }

        [Fact]
        public void LicenceWhoseSignatureKeyInformationHoldsNoCertificateIsRefused()
        {
            // Signed with a key of our own; the key information holds its RSA key value, no X509 data.
            var document = CreateSerializer().Serialize(CreateLicense(), null);
            // The signature over the licence is valid, but it is made with a new key and carries
            // only an RSAKeyValue as key information.
            using (var key = new RSACryptoServiceProvider(1024))
            {
                var signedXml = new SignedXml(document) {SigningKey = key};
                // The empty URI references the whole document. The enveloped transform leaves the
                // Signature element out of the digest, so appending it afterwards does not
                // invalidate the signature.
                var reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.KeyInfo.AddClause(new RSAKeyValue(key));
                signedXml.ComputeSignature();
                // The signature element is imported into the licence document and placed under the
                // root, where the validator looks for it.
                document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            }

            var ex = Assert.Throws<SecurityException>(() => Validator.GetVerified(document, c => { }));
            Assert.Contains("Schlüsselinformationen stimmen nicht", ex.Message);
        }
    }
}
