/*
 * Turns a property-list XML document into this dictionary, with keys mapping to string, int,
 * float, bool, nested PList or List<object> values. Every constructor and Load overload ends in
 * Load(XDocument), which hands the top-level dict's children to Parse; ParseValue recurses into
 * dict and array elements.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


public class PList : Dictionary<string, object>
{	
	static Dictionary<string, int> sh;

	public PList ()
	{
	}

	public PList (string file) : this ()
	{
		this.Load (file);
	}

	public PList (XmlReader reader) : this ()
	{
		this.Load (reader);
	}

	public PList (XDocument doc) : this ()
	{
		this.Load (doc);
	}

	public void Load (string file)
	{
		// Only this overload clears; Load(XDocument) and Load(XmlReader) merge into existing
		// entries and overwrite duplicate keys.
		this.Clear ();
		var settings = new XmlReaderSettings ();
		settings.ProhibitDtd = false;
		settings.XmlResolver = null;
		using (XmlReader reader = XmlReader.Create (file, settings)) {
			this.Load (reader);
		}
	}

	public void Load (XDocument doc)
	{							
		var xml = doc.Element ("plist");
		var dict = xml.Element ("dict");
		var elements = dict.Elements ();
		this.Parse (this, elements);			
	}

	public void Load (XmlReader reader)
	{
		this.Load (XDocument.Load (reader));
	}

	private void Parse (PList dict, IEnumerable<XElement> elements)
	{		
		// Children are read as key/value pairs, e.g. <key>lives</key><integer>3</integer> sets
		// this["lives"] = 3; an odd count makes ElementAt throw.
		for (int i = 0; i < elements.Count (); i+=2) {
			var key = elements.ElementAt (i);
			var value = elements.ElementAt (i + 1);			
			dict [key.Value] = this.ParseValue (value);
		}
	}

	private List<object> ParseArray (IEnumerable<XElement> elements)
	{
		List<object> ret = new List<object> ();
		foreach (var el in elements) {			
			object val = ParseValue (el);
			ret.Add (val);
		}	
		return ret;
	}

	private object ParseValue (XElement val)
	{
		switch (val.Name.ToString ()) {
		case "string":
			if(val.Value == null)
				return string.Empty;
			return val.Value;
		case "integer":
		case "int":
			if(val.Value == null || val.Value == string.Empty)
				return 0;
			return Int32.Parse (val.Value);
		case "real":
			if(val.Value == null || val.Value == string.Empty)
				return 0.0f;
			// Invariant culture keeps "1.5" parsing the same on devices whose locale uses a
			// decimal comma.
			return float.Parse(val.Value, System.Globalization.CultureInfo.InvariantCulture);
		case "true":
			return true;
		case "false":
			return false;
		case "dict":
			PList dict = new PList ();
			this.Parse (dict, val.Elements ());
			return dict;
		case "array":
			List<object> array = ParseArray (val.Elements ());
			return array;
		}

		// Any other element, such as date or data, throws ArgumentException.
		throw new ArgumentException ("Unsupported");
	}
}
