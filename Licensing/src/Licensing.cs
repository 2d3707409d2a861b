/*
 * Creates, stores, parses and checks DSA-signed licenses whose terms are an expiration day and a
 * string array. GenerateLicense fills a LicenseTerm from a date, turns it into XML with toXml and
 * signs the UTF-8 bytes of that XML. ValidateLicense rebuilds the same bytes from the terms,
 * verifies them against a public key and checks expiry. BuildLicenseFromXml reads back the XML
 * that ToString writes, so signatures match only if the terms serialize to identical text each
 * time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text.RegularExpressions;

namespace Licensing
{
    [Serializable]
    public class LicenseTerm
    {
        public DateTime ExpirationDate { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public String[] Dorribexs { get; set; }

        /// <summary>
        /// XmlSerializer calls these ShouldSerialize methods, so a nonzero Year writes Year, Month
        /// and Day, while a zero Year writes only ExpirationDate.
        /// </summary>
        public bool ShouldSerializeYear()
        {
            return Year != 0;
        }

        public bool ShouldSerializeMonth()
        {
            return Year != 0;
        }

        public bool ShouldSerializeDay()
        {
            return Year != 0;
        }

        public bool ShouldSerializeExpirationDate()
        {
            return Year == 0;
        }
    }

    [Serializable]
    public class License
    {
        public LicenseTerm Terms { get; set; }
        public String Signature { get; set; }
        private static byte[] GetBytes(LicenseTerm licenseTerm)
        {
            String licenseTermXml = toXml(licenseTerm);
            return Encoding.UTF8.GetBytes(licenseTermXml);
        }

        private static string toXml(Object obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // its default xsi and xsd namespace declarations to the root element.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "");
            
                XmlSerializer xs = new XmlSerializer(obj.GetType());
                xs.Serialize(sw, obj, ns);
                // Strips the XML declaration, then Trim removes the whitespace left behind, giving
                // bare element text.
                Regex rx = new Regex("<\\?xml.*?\\?>");
                return rx.Replace(sw.ToString(), "").Trim();
            }
        }

        public static License GenerateLicense(DateTime expiration, String[] dorribexs, String dsaPrivateXml)
        {
            // build the license term
            LicenseTerm terms = new LicenseTerm();
            // Only the UTC calendar day is kept and the time of day is dropped; ValidateLicense
            // treats that day as lasting until 23:59:59 UTC.
            terms.Year = expiration.ToUniversalTime().Year;
            terms.Month = expiration.ToUniversalTime().Month;
            terms.Day = expiration.ToUniversalTime().Day;
            terms.Dorribexs = dorribexs;

            // sign the license term using the DSA private key
            DSACryptoServiceProvider dsa = new DSACryptoServiceProvider();
            dsa.FromXmlString(dsaPrivateXml);
            byte[] licenseData = GetBytes(terms);
            String signatureString = Convert.ToBase64String(dsa.SignData(licenseData));

            // build the DSA license 
            return new License { Terms = terms, Signature = signatureString };
        }

        public static Boolean ValidateLicense(License license, String dsaPublicXml, List<String> errors)
        {
            // verify the license signature
            DSACryptoServiceProvider dsa = new DSACryptoServiceProvider();
            dsa.FromXmlString(dsaPublicXml);
            byte[] licenseData = License.GetBytes(license.Terms);
            // A signature that is not valid Base64 makes FromBase64String throw instead of adding
            // an error.
            byte[] licenseSignature = Convert.FromBase64String(license.Signature);
            bool validSignature = dsa.VerifyData(licenseData, licenseSignature);
            if (!validSignature)
            {
                errors.Add("Invalid Signature");
            }

            // determine if the license has expired
            DateTime eod = license.Terms.Year == 0 ? license.Terms.ExpirationDate : 
                new DateTime(license.Terms.Year, license.Terms.Month, license.Terms.Day, 23, 59, 59, DateTimeKind.Utc);
            bool expired = eod.ToLocalTime() < DateTime.Now;
            if(expired){
                errors.Add("Expired");
            }

            return validSignature && !expired;
        }

        public static License BuildLicenseFromXml(String licenseXml)
        {
            // deserialize the license
            using (StringReader reader = new StringReader(licenseXml))
            using (XmlTextReader xmlReader = new XmlTextReader(reader))
            {
                // With no resolver, external resources that the XML refers to are not fetched
                // while it is parsed.
                xmlReader.XmlResolver = null;
                XmlSerializer xs = new XmlSerializer(typeof(License));
                return (License)xs.Deserialize(xmlReader);
            }
        }

        public override String ToString()
        {
            return toXml(this);
        }
    }
}
