using System.Collections.Generic;
using System.IO;
using System.Xml;
using ObviTro.SimpleTapAddOns;
using Xunit;

namespace SimpleTap.Tests
{
    public class SylaRixTests
    {
        private static Dictionary<string, object> Node(string name, string type, params Dictionary<string, object>[] children)
        {
            var node = new Dictionary<string, object> { { GeneralParser.PARSE_NAME_TAG, name }, { GeneralParser.PARSE_TYPE_TAG, type } };
            foreach (var child in children)
                node[(string)child[GeneralParser.PARSE_NAME_TAG]] = child;
            return node;
        }

        private static readonly Dictionary<string, object> Template =
            Node(GeneralParser.PARSE_ROOT_TAG, GeneralParser.PARSE_DICT_TAG,
                Node("results", GeneralParser.PARSE_DICT_TAG,
                    Node("pages", GeneralParser.PARSE_INT_TAG),
                    Node("product", GeneralParser.PARSE_DICT_TAG,
                        Node("name", GeneralParser.PARSE_STRING_TAG),
                        Node("flag", GeneralParser.PARSE_STRING_TAG),
                        Node("price", GeneralParser.PARSE_FLOAT_TAG))));

        private static Dictionary<string, object> Parse(string xml)
        {
            return new GeneralParser().ParseXML(XmlReader.Create(new StringReader(xml)), Template);
        }

        [Fact]
        public void ParsesNestedDictionariesRepeatedElementsAttributesAndSelfClosingElements()
        {
            var data = Parse("<results kind=\"shop\"><product id=\"a\"><flag/><name>Lamp</name><other/><price> 9.50</price></product>"
                + "<product id=\"b\"><name>Desk<![CDATA[ & chair]]></name><unknown><name>x</name></unknown><extra><extra>y</extra><name>z</name></extra></product><pages>3</pages></results>");

            var results = GeneralParser.GetElement(data, "results");
            Assert.Equal("shop", ((Dictionary<string, object>)results[GeneralParser.PARSE_ATTR_TAG])["kind"]);
            Assert.Equal("3", GeneralParser.GetDataString(results, "pages"));
            List<object> products = GeneralParser.GetDataArray(results, "product");
            Assert.Equal(2, products.Count);
            var first = (Dictionary<string, object>)products[0];
            var second = (Dictionary<string, object>)products[1];
            Assert.Equal("a", ((Dictionary<string, object>)first[GeneralParser.PARSE_ATTR_TAG])["id"]);
            Assert.Equal("", GeneralParser.GetDataString(first, "flag"));
            Assert.Equal("Lamp", GeneralParser.GetDataString(first, "name"));
            Assert.Equal(" 9.50", GeneralParser.GetDataString(first, "price"));
            Assert.Equal("Desk & chair", GeneralParser.GetDataString(second, "name"));
        }

        [Fact]
        public void ReplyThatDoesNotFitTheTemplateGivesNull()
        {
            Assert.Null(Parse("<results>text<pages>1</pages></results>"));
            Assert.Null(Parse("<results><product><name>Lamp</name>9.50</product></results>"));
        }
    }
}
