/*
 * Checks round trips of attribute-mapped classes through TxSerializer to namespaced XML under two
 * schema versions, along with enum mapping, required elements and ignore rules. TxType names a
 * class's element and namespace. Each TxElement gives the member's order among its siblings, its
 * element name and type, and optionally a version range, attribute or text storage, length limits
 * or list item settings. CreateSerializer builds a factory from this assembly with TestVersion as
 * the version enum and asks it for a serializer of one version.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Ralranor.Serialization;
using Ralranor.Serialization.Attributes;
using Xunit;

namespace Ralranor.Serialization.Tests
{
    public enum TestVersion
    {
        /// <summary>
        /// The versions that the MinVersion and MaxVersion bounds below refer to.
        /// </summary>
        V1 = 1,
        V2 = 2
    }

    public enum Antrieb
    {
        /// <summary>
        /// Dampf is value 0, the default a V1 document leaves in Antrieb, since V1 does not write
        /// it.
        /// </summary>
        Dampf,
        Diesel
    }

    [TxType("Lok", Namespace = "urn:lok")]
    public class Lok
    {
        /// <summary>
        /// Written as an attribute of the Lok element in urn:lok rather than as a child.
        /// </summary>
        [TxElement(1, "Adresse", TxElementType.Uint16, Storage = TxElementStorage.NodeAttribute)]
        public int Adresse { get; set; }

        // V1 writes the name first, V2 after the date.
        [TxElement(2, "Name", TxElementType.String, MaxVersion = TestVersion.V1)]
        [TxElement(4, "Name", TxElementType.String, MinVersion = TestVersion.V2)]
        public string Name { get; set; }

        [TxElement(3, "Baujahr", TxElementType.Date)]
        public DateTime Baujahr { get; set; }

        /// <summary>
        /// With OmitTxBase set, the element is left out on writing and not expected on reading; its
        /// 3 test bytes lie within the 2 to 4 limit and are written as the hex text AB01FF.
        /// </summary>
        [TxIgnore(typeof(OmitTxBaseIgnoreRule))]
        [TxElement(5, "Kennung", TxElementType.OctettString, MinLength = 2, MaxLength = 4)]
        public byte[] Kennung { get; set; }

        /// <summary>
        /// Each item becomes an F child of Funktionen, written as its number.
        /// </summary>
        [TxElement(6, "Funktionen", TxElementType.List, ItemType = TxElementType.Int8, ItemName = "F")]
        public short[] Funktionen { get; set; }

        [TxElement(7, "Tempo", TxElementType.Complex)]
        public Tempo Tempo { get; set; }

        [TxElement(8, "Antrieb", TxElementType.String, MinVersion = TestVersion.V2)]
        public Antrieb Antrieb { get; set; }

        /// <summary>
        /// A flat list has no wrapper element: each item is its own Wagen element under Lok, which
        /// is why V2 shows Wagen twice.
        /// </summary>
        [TxElement(9, "Wagen", TxElementType.FlatList, ItemType = TxElementType.String, MinVersion = TestVersion.V2)]
        public string[] Wagen { get; set; }
    }

    [TxType("Tempo", Namespace = "urn:lok")]
    public class Tempo
    {
        [TxElement(1, "Einheit", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Einheit { get; set; }

        /// <summary>
        /// Stored as the Tempo element's text, which the first test expects as 120.5.
        /// </summary>
        [TxElement(2, "Wert", TxElementType.Double, Storage = TxElementStorage.NodeText)]
        public double Wert { get; set; }
    }

    public class TxSerializerTests
    {
        private static TxSerializer CreateSerializer(TestVersion version)
        {
            // A new factory is built on each call, importing the Tx types of the assembly holding
            // Lok.
            return new TxSerializerFactory(c => c.ImportFromAssembly(typeof(Lok).Assembly, typeof(TestVersion)))
                .CreateSerializer(version);
        }

        private static Lok CreateLok()
        {
            return new Lok
                       {
                           Adresse = 1042,
                           Name = "BR 01",
                           Baujahr = new DateTime(1926, 4, 1),
                           Kennung = new byte[] {0xAB, 0x01, 0xFF},
                           Funktionen = new short[] {-5, 0, 17},
                           Tempo = new Tempo {Einheit = "km/h", Wert = 120.5},
                           Antrieb = Antrieb.Diesel,
                           Wagen = new[] {"A", "B"}
                       };
        }

        [Fact]
        public void ObjectRoundTripsForTwoVersions()
        {
            var ns = new XmlNamespaceManager(new NameTable());
            ns.AddNamespace("l", "urn:lok");

            var v1 = CreateSerializer(TestVersion.V1);
            var doc1 = v1.Serialize(CreateLok(), null);
            Assert.Equal("1042", doc1.DocumentElement.GetAttribute("Adresse", "urn:lok"));
            // V1 writes neither Antrieb nor Wagen, and Adresse is an attribute, so five child
            // elements remain.
            Assert.Equal(new[] {"Name", "Baujahr", "Kennung", "Funktionen", "Tempo"}, ChildNames(doc1));
            Assert.Equal("1926-04-01", doc1.SelectSingleNode("/l:Lok/l:Baujahr", ns).InnerText);
            Assert.Equal("AB01FF", doc1.SelectSingleNode("/l:Lok/l:Kennung", ns).InnerText);
            Assert.Equal("-5 0 17", string.Join(" ", Texts(doc1.SelectNodes("/l:Lok/l:Funktionen/l:F", ns))));
            var tempo = (XmlElement)doc1.SelectSingleNode("/l:Lok/l:Tempo", ns);
            Assert.Equal("km/h", tempo.GetAttribute("Einheit", "urn:lok"));
            Assert.Equal("120.5", tempo.InnerText);

            var doc2 = CreateSerializer(TestVersion.V2).Serialize(CreateLok(), null);
            // Name now follows Baujahr, and the two Wagen items follow Antrieb.
            Assert.Equal(new[] {"Baujahr", "Name", "Kennung", "Funktionen", "Tempo", "Antrieb", "Wagen", "Wagen"}, ChildNames(doc2));
            Assert.Equal("Diesel", doc2.SelectSingleNode("/l:Lok/l:Antrieb", ns).InnerText);

            var back1 = v1.Deserialize<Lok>(doc1);
            var back2 = CreateSerializer(TestVersion.V2).Deserialize<Lok>(doc2);
            foreach (var back in new[] {back1, back2})
            {
                Assert.Equal(1042, back.Adresse);
                Assert.Equal("BR 01", back.Name);
                Assert.Equal(new DateTime(1926, 4, 1), back.Baujahr);
                Assert.Equal(new byte[] {0xAB, 0x01, 0xFF}, back.Kennung);
                Assert.Equal(new short[] {-5, 0, 17}, back.Funktionen);
                Assert.Equal("km/h", back.Tempo.Einheit);
                Assert.Equal(120.5, back.Tempo.Wert);
            }
            // Antrieb and Wagen exist only from V2 on, so the V1 result keeps their defaults.
            Assert.Equal(Antrieb.Dampf, back1.Antrieb);
            Assert.Equal(Antrieb.Diesel, back2.Antrieb);
            Assert.Null(back1.Wagen);
            Assert.Equal(new[] {"A", "B"}, back2.Wagen);
        }

        [Fact]
        public void NullableEnumMapsNullToNull()
        {
            // Built for the nullable enum type, so null is a valid input that maps to null.
            var mapping = new TxEnumMapping(typeof(Antrieb?), TestVersion.V2);
            Assert.Null(mapping.ToStringValue(null));
            Assert.Equal("Diesel", mapping.ToStringValue(Antrieb.Diesel));
        }

        [Fact]
        public void DocumentWithoutRequiredElementIsRefused()
        {
            // Baujahr, order 3, is missing between Name and Kennung, and the error message must
            // name it.
            const string xml = "<l:Lok xmlns:l='urn:lok' l:Adresse='3'><l:Name>BR 01</l:Name>"
                               + "<l:Kennung>AB01</l:Kennung></l:Lok>";
            var serializer = CreateSerializer(TestVersion.V1);

            var ex = Assert.Throws<TxSerializationException>(
                () => serializer.Deserialize<Lok>(new MemoryStream(Encoding.UTF8.GetBytes(xml)), null));
            Assert.Contains("Baujahr", ex.Message);
        }

        [Fact]
        public void IgnoreRuleLeavesElementOut()
        {
            var doc = CreateSerializer(TestVersion.V1).Serialize(CreateLok(), new TxSerializationSettings {OmitTxBase = true});

            // OmitTxBase drops Kennung, the only member under the ignore rule, and keeps the
            // others in order.
            Assert.Equal(new[] {"Name", "Baujahr", "Funktionen", "Tempo"}, ChildNames(doc));
        }

        [Fact]
        public void DocumentWrittenUnderAnIgnoreRuleReadsBackUnderIt()
        {
            var serializer = CreateSerializer(TestVersion.V1);
            var doc = serializer.Serialize(CreateLok(), new TxSerializationSettings {OmitTxBase = true});

            // Read under the same rule, the missing Kennung is not expected, so the elements after
            // it still load.
            var back = serializer.Deserialize<Lok>(doc, new TxSerializationSettings {OmitTxBase = true});
            Assert.Null(back.Kennung);
            Assert.Equal(new short[] {-5, 0, 17}, back.Funktionen);
            Assert.Equal(120.5, back.Tempo.Wert);
        }

        [Fact]
        public void MissingRequiredElementIsRefusedAlsoWhenUnknownObjectsAreIgnored()
        {
            const string xml = "<l:Lok xmlns:l='urn:lok' l:Adresse='3'><l:Name>BR 01</l:Name>"
                               + "<l:Kennung>AB01</l:Kennung></l:Lok>";
            var serializer = CreateSerializer(TestVersion.V1);

            // IgnoreUnknownObjects does not relax the required elements.
            var ex = Assert.Throws<TxSerializationException>(
                () => serializer.Deserialize<Lok>(new MemoryStream(Encoding.UTF8.GetBytes(xml)),
                                                  new TxSerializationSettings {IgnoreUnknownObjects = true}));
            Assert.Contains("Baujahr", ex.Message);
        }

        private static string[] ChildNames(XmlDocument doc)
        {
            var names = new System.Collections.Generic.List<string>();
            // Local names leave out the urn:lok prefix; every child node is listed, not only
            // elements.
            foreach (XmlNode child in doc.DocumentElement.ChildNodes)
                names.Add(child.LocalName);
            return names.ToArray();
        }

        private static string[] Texts(XmlNodeList nodes)
        {
            var texts = new System.Collections.Generic.List<string>();
            foreach (XmlNode node in nodes)
                texts.Add(node.InnerText);
            return texts.ToArray();
        }
    }
}
