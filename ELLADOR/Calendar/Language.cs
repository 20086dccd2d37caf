/*
 * Reads a language file from the Language folder under the application's base directory into a
 * table that maps each element name to its text, then looks texts up by name; calling LoadLanguage
 * again replaces the table.
 */
namespace ELLADOR.Calendar
{
	using System;
	using System.Xml;
	using System.Collections;
	using System.Windows.Forms;
 
	internal class Language
	{
		private Hashtable strings = new Hashtable();

		public Language( string language )
		{
			LoadLanguage( language );
		}

		public void LoadLanguage( string language )
		{
			// Clearing first makes a reload replace the earlier strings rather than merge with
			// them.
			strings.Clear();

			XmlTextReader reader = null;

			try
			{
                reader = new XmlTextReader(AppDomain.CurrentDomain.BaseDirectory + @"Language\" + language + ".lan");
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;

				string id = null, text = null;

				while (reader.Read())
				{
					switch( reader.NodeType )
					{
						case XmlNodeType.Element:
                            id = reader.Name;
                            break;
						case XmlNodeType.Text:
							text = reader.Value;
							break;
						case XmlNodeType.EndElement:
							// Because id is reset at every end tag, only the innermost element is
							// stored. In <root><a>x</a></root>, a maps to x and root is skipped. A
							// repeated name makes Add throw.
							if (id != null)
								strings.Add( id, text );
							text = null;
							id = null;
							break;
						case XmlNodeType.Attribute:
							break;
					}
				}
            }
            finally
            {
                if (reader != null)
                    reader.Close();
			}
		}

		public string GetString( string name )
		{
			// An unknown name gives null.
			return (string)strings[name];
		}
	}
}
