/*
 * Turns an XmlReader stream into a tree of dictionaries, guided by a template tree that maps XML
 * element names to child templates carrying a name and a type. ParseXML seeds two parallel stacks,
 * one of template nodes and one of data nodes, and parseXMLData then walks the reader. It pushes
 * on each known start tag, stores text into the top data node and pops on end tags. Unknown
 * elements are skipped with their contents, and any failure clears the shared state so the caller
 * gets null. The static getters read the resulting tree and fall back to null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

namespace ObviTro.SimpleTapAddOns
{
	internal class GeneralParser
	{
		public static string PARSE_ROOT_TAG         =         "(ROOT)";
		public static string PARSE_ATTR_TAG         =        "3[ATTR]";
		public static string PARSE_DATA_TAG         =        "4(DATA)";
		public static string PARSE_NAME_TAG         =        "1(NAME)";
		public static string PARSE_TYPE_TAG         =        "2(TYPE)";
		public static string PARSE_ARRAY_ELEMENT_TAG        = "[ELEMENT]";
		public static string PARSE_ARRAY_TAG        =        "(array)";
		public static string PARSE_DICT_TAG         =        "(dict)";
		public static string PARSE_INT_TAG          =         "(int)";
		public static string PARSE_FLOAT_TAG        =       "(float)";
		public static string PARSE_STRING_TAG       =      "(string)";

		/// <summary>
		/// Template tree for the current parse: each node holds NAME and TYPE entries plus one
		/// entry per accepted child element name.
		/// </summary>
		Dictionary<string, object> m_ParseTemplate;
		/// <summary>
		/// Root of the result tree; abortParsing sets it to null, which is how failure reaches the
		/// caller.
		/// </summary>
		Dictionary<string, object> m_ParserData;

		/// <summary>
		/// Template stack whose last entry is the grammar node whose children may open next; it
		/// grows and shrinks in step with m_CurrentDataElements.
		/// </summary>
		List<object> m_CurrentElements;			// pushed current element onto the stack as he wok through the grammar
		List<object> m_CurrentDataElements;		// pushed current data element onto the stack as we successfully find

		string m_UnknownElement;	// unknown element - should be discarded - level: m_UnknownElementLevel
		/// <summary>
		/// Reader depth of the skipped element's start tag, or -1 when nothing is being skipped.
		/// </summary>
		int m_UnknownElementLevel;

		/// <summary>
		/// Returns the data tree, or null if the grammar was broken or reading threw; the template
		/// root needs NAME and TYPE entries, since the indexer throws on a missing key before the
		/// try block.
		/// </summary>
		public Dictionary<string, object> ParseXML (XmlReader reader, Dictionary<string, object> parseTemplate)
		{
			m_ParseTemplate = parseTemplate;

			string rootName = m_ParseTemplate[PARSE_NAME_TAG] as string;
			string rootType = m_ParseTemplate[PARSE_TYPE_TAG] as string;

			m_ParserData = new Dictionary<string, object> ();
			m_ParserData[PARSE_NAME_TAG] = rootName;
			m_ParserData[PARSE_TYPE_TAG] = rootType;

			// initially push root element on stack
			m_CurrentElements = new List<object> ();
			m_CurrentElements.Add (m_ParseTemplate);
			m_CurrentDataElements = new List<object> ();
			m_CurrentDataElements.Add (m_ParserData); 

			m_UnknownElement = null;
			m_UnknownElementLevel = -1;

			try
			{
				parseXMLData (reader);
			}
			catch (Exception)
			{
				// on any exception: delete and start fresh
				abortParsing ();
			}

			return m_ParserData;
		}

		public static Dictionary<string, object> GetElement (Dictionary<string, object> data, string key)
		{
			if (data != null && data.ContainsKey (key))
			{
				// Also returns null when the entry exists but is not a dictionary.
				return data[key] as Dictionary<string, object>;
			}
			return null;
		}

		public static List<object> GetDataArray (Dictionary<string, object> data, string key)
		{
			if (data != null && data.ContainsKey (key))
			{
				Dictionary<string, object> d = data[key] as Dictionary<string, object>;
				if (d != null && d.ContainsKey (PARSE_DATA_TAG))
				{
					return d[PARSE_DATA_TAG] as List<object>;
				}
			}
			return null;
		}

		public static string GetDataString (Dictionary<string, object> data, string key)
		{
			if (data != null && data.ContainsKey (key))
			{
				Dictionary<string, object> d = data[key] as Dictionary<string, object>;
				if (d != null && d.ContainsKey (PARSE_DATA_TAG))
				{
					string s = (d[PARSE_DATA_TAG] as string);
					// A missing or non-string DATA value yields an empty string, never null.
					return (s != null) ? s : "";
				}
			}
			return "";
		}

		public static string GetString (Dictionary<string, object> data)
		{
			if (data != null && data.ContainsKey (PARSE_DATA_TAG))
			{
				string s = (data[PARSE_DATA_TAG] as string);
				return (s != null) ? s : "";
			}
			return "";
		}

		private void parseXMLData (XmlReader reader)
		{
			while (reader.Read ())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (m_UnknownElement != null)
							break;

						Dictionary<string, object> currentElement = m_CurrentElements.Last () as Dictionary<string, object>;

						// hunt for the element name in the grammar
						if (currentElement.ContainsKey (reader.Name))
						{
							Dictionary<string, object> e = currentElement[reader.Name] as Dictionary<string, object>;
							Dictionary<string, object> d = m_CurrentDataElements.Last () as Dictionary<string, object>;

							string name, type;

							name = (e[PARSE_NAME_TAG] as string);
							type = (e[PARSE_TYPE_TAG] as string);

							// now try and find the data location
							if (d.ContainsKey (name))
							{
								// The name is already stored in this data node, so this is a
								// repeat: the entry becomes an array node, or already is one,
								// whose DATA list gathers every occurrence.
								Dictionary<string, object> element = d[name] as Dictionary<string, object>;

								string xtype = (element[PARSE_TYPE_TAG] as string);

								// First repeat: the stored node is wrapped, e.g.
								// <item>a</item><item>b</item> gives an array node named item
								// whose DATA list holds both item nodes in order.
								if (xtype != PARSE_ARRAY_TAG)
								{
									Dictionary<string, object> eX = new Dictionary<string, object>();

									eX[PARSE_NAME_TAG] = name;
									eX[PARSE_TYPE_TAG] = PARSE_ARRAY_TAG; // an array
									List<object> arrayD = new List<object>();
									eX[PARSE_DATA_TAG] = arrayD;
									arrayD.Add (element);
									d[name] = eX;
									element = eX;
								}

								Dictionary<string, object> data = new Dictionary<string, object>();

								data[PARSE_NAME_TAG] = name;
								data[PARSE_TYPE_TAG] = type;

								List<object> arrayL = (element[PARSE_DATA_TAG] as List<object>);
								arrayL.Add (data);

								// Attributes are copied into an ATTR dictionary; MoveToElement
								// puts the reader back on the element so IsEmptyElement below
								// refers to it again.
								if (reader.HasAttributes)
								{
									Dictionary<string, object> attrs = new Dictionary<string, object> ();

									while (reader.MoveToNextAttribute ())
									{
										attrs[reader.Name] = reader.Value; 
									}

									data[PARSE_ATTR_TAG] = attrs;

									reader.MoveToElement ();
								}

								// The pushed data node is the new list entry, not the array node,
								// so text and children go to this occurrence.
								m_CurrentElements.Add (e);
								m_CurrentDataElements.Add (data);
							}
							else
							{
								// First occurrence: only a dict-typed parent may hold named
								// children; any other parent type aborts the parse.
								Dictionary<string, object> data = new Dictionary<string, object> ();

								data[PARSE_NAME_TAG] = name;
								data[PARSE_TYPE_TAG] = type;

								string pType = d[PARSE_TYPE_TAG] as string;

								if (pType == PARSE_DICT_TAG)
								{
									// save the new data element
									d[reader.Name] = data;

								}
								else // bad grammar!
								{
									abortParsing ();
									return; // failure!
								}

								if (reader.HasAttributes)
								{
									Dictionary<string, object> attrs = new Dictionary<string, object> ();

									while (reader.MoveToNextAttribute ())
									{
										attrs[reader.Name] = reader.Value; 
									}

									data[PARSE_ATTR_TAG] = attrs;

									reader.MoveToElement ();
								}

								m_CurrentElements.Add (e);
								m_CurrentDataElements.Add (data);
							}

							// A self-closing element has no EndElement: leave it straight away.
							if (reader.IsEmptyElement)
								goto case XmlNodeType.EndElement;
						}
						else if (!reader.IsEmptyElement) // don't recognize this element?!
						{
							// Children of an unknown element are skipped. Skipping ends at the end
							// tag with the same name at the recorded reader depth, so a nested
							// element of the same name does not end it; a self-closing unknown
							// element has none to skip.
							m_UnknownElement = reader.Name;
							m_UnknownElementLevel = reader.Depth;
						}
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA: // same handling of Text and CDATA
						if (m_UnknownElement != null)
							break;

						// save data element

						string value = reader.Value.Trim ();

						// Whitespace-only text is ignored, but the value stored below is the
						// untrimmed reader.Value.
						if (value.Length == 0)
							continue; // nothing to store here!

						Dictionary<string, object> currentDataElement = m_CurrentDataElements.Last () as Dictionary<string, object>;

						string type2 = (currentDataElement[PARSE_TYPE_TAG] as string);

						// int and float text is kept as a string, and a later text node replaces
						// it.
						if (type2 == PARSE_INT_TAG)
						{
							currentDataElement[PARSE_DATA_TAG] = reader.Value;
						}
						else if (type2 == PARSE_FLOAT_TAG)
						{
							currentDataElement[PARSE_DATA_TAG] = reader.Value;
						}
						else if (type2 == PARSE_STRING_TAG)
						{
							if (currentDataElement.ContainsKey (PARSE_DATA_TAG))
							{
								// string text is appended, so text split by a CDATA section, e.g.
								// "ab" then "cd", is stored as "abcd".
								currentDataElement[PARSE_DATA_TAG] = currentDataElement[PARSE_DATA_TAG] + reader.Value;
							}
							else
							{
								currentDataElement[PARSE_DATA_TAG] = reader.Value;
							}
						}
						else // wrong grammar!
						{
							// Text under a node of any other type, such as dict or array, breaks
							// the grammar.
							abortParsing ();
							return; // failure!
						}

						break;
					case XmlNodeType.EndElement:
						// While skipping, end tags only matter for ending the skip and pop
						// nothing.
						if (m_UnknownElement != null)
						{
							// leaving the unknown element again?
							if (reader.Name == m_UnknownElement && reader.Depth == m_UnknownElementLevel)
							{
								m_UnknownElement = null;
								m_UnknownElementLevel = -1;
							}
							break;
						}

						Dictionary<string, object> currentElement2 = m_CurrentElements.Last () as Dictionary<string, object>;

						string type3 = (currentElement2[PARSE_TYPE_TAG] as string);

						// When the top template node is array-typed, one extra level is popped
						// from both stacks.
						if (type3 == PARSE_ARRAY_TAG)
						{
							m_CurrentElements.RemoveAt (m_CurrentElements.Count - 1);
							m_CurrentDataElements.RemoveAt (m_CurrentDataElements.Count - 1);
						}

						// Pops the element being closed from both stacks at once; self-closing
						// elements arrive here through the goto.
						m_CurrentElements.RemoveAt (m_CurrentElements.Count - 1);
						m_CurrentDataElements.RemoveAt (m_CurrentDataElements.Count - 1);

						break;
					case XmlNodeType.Attribute:
						break;
					default:

						break;
				}
			}
		}

		/// <summary>
		/// Drops all parse state; ParseXML then returns null, and a new ParseXML call sets
		/// everything up again.
		/// </summary>
		private void abortParsing ()
		{
			// clean with the fast broom
			m_ParseTemplate = null;
			m_ParserData = null;
			m_CurrentElements = null;
			m_CurrentDataElements = null;
		}

	}
}
