/*
 * Checks that License signs its terms, validates them and reads them back from XML, using one DSA
 * key pair made once for the class. Validate ties the boolean result to the error list, so each
 * test can assert on the exact errors returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using Licensing;
using Xunit;

namespace Dorribex.Tests
{
    public class LicensingTests
    {
        private static readonly string PrivateKey;
        private static readonly string PublicKey;

        /// <summary>
        /// The static constructor runs once, so every test signs with PrivateKey and validates with
        /// the matching PublicKey from the same 1024-bit pair.
        /// </summary>
        static LicensingTests()
        {
            using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider(1024))
            {
                PrivateKey = dsa.ToXmlString(true);
                PublicKey = dsa.ToXmlString(false);
            }
        }

        private static List<string> Validate(License license)
        {
            List<string> errors = new List<string>();
            bool valid = License.ValidateLicense(license, PublicKey, errors);
            // A valid result must come with no errors, and an invalid one with at least one.
            Assert.Equal(errors.Count == 0, valid);
            return errors;
        }

        [Fact]
        public void GeneratedLicenseValidatesAndTamperingBreaksTheSignature()
        {
            License license = License.GenerateLicense(DateTime.UtcNow.AddDays(30), new[] { "HX000001" }, PrivateKey);
            Assert.Empty(Validate(license));

            // Changing the device list after signing alters the signed terms, so the signature
            // check is the only one that fails.
            license.Terms.Dorribexs = new[] { "*" };
            Assert.Equal(new[] { "Invalid Signature" }, Validate(license));
        }

        [Fact]
        public void ExpiredLicenseIsRefused()
        {
            // The licence expired two days ago but is correctly signed, so "Expired" is the only
            // error.
            License license = License.GenerateLicense(DateTime.UtcNow.AddDays(-2), new[] { "*" }, PrivateKey);
            Assert.Equal(new[] { "Expired" }, Validate(license));
        }

        [Fact]
        public void LicenseXmlRoundTripsInBothDateForms()
        {
            License split = License.GenerateLicense(DateTime.UtcNow.AddDays(30), new[] { "HX000001" }, PrivateKey);
            License readBack = License.BuildLicenseFromXml(split.ToString());
            Assert.Equal(split.Terms.Day, readBack.Terms.Day);
            Assert.Empty(Validate(readBack));

            // GenerateLicense only writes the split form, so the ExpirationDate form (Year 0) is
            // signed here over the bytes the library itself signs.
            LicenseTerm terms = new LicenseTerm { ExpirationDate = DateTime.Now.AddDays(30), Dorribexs = new[] { "*" } };
            // GetBytes is private and static, so it is reached by reflection and invoked with no
            // target and the terms as its one argument.
            byte[] bytes = (byte[])typeof(License).GetMethod("GetBytes", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { terms });
            using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider())
            {
                dsa.FromXmlString(PrivateKey);
                License full = new License { Terms = terms, Signature = Convert.ToBase64String(dsa.SignData(bytes)) };
                License fullBack = License.BuildLicenseFromXml(full.ToString());
                // Year 0 shows the read-back kept the ExpirationDate form instead of turning it
                // into the split form.
                Assert.Equal(0, fullBack.Terms.Year);
                Assert.Empty(Validate(fullBack));
            }
        }
    }
}
