/*
 * Maps one book import result to XML through XmlSerializer: a root element with file, status,
 * message and thumbnail text, and a nested detail element of book metadata.
 */
using System.Xml.Serialization;

namespace GarbeLia.K.Models.Import
{
	[XmlRoot("bookImportInfo")]
	public class BookImportInfo
	{		
		[XmlElement("rowFile")]
		public string rowFile { get; set; }

		[XmlElement("status")]
		public string status { get; set; }

		[XmlElement("message")]
		public string message { get; set; }

		[XmlElement("thumbnailPath")]
		public string thumbnailPath { get; set; }

		[XmlElement("detail")]
		public BookInfoDetail  detail  { get; set; }

		[XmlType("BookInfoDetail")]
		public class BookInfoDetail
		{			
			[XmlElement("format")]
			public string format { get; set; } 

			/// <summary>
			/// Without an attribute, formatID still serializes as a formatID element.
			/// </summary>
			public int formatID { get; set; }

			/// <summary>
			/// Author serializes as an attribute of the detail element.
			/// </summary>
			[XmlAttribute("author")]
			public string author { get; set; }

			[XmlElement("title")]
			public string title { get; set; }

			[XmlElement("publisher")]
			public string publisher { get; set; }

			[XmlElement("description", IsNullable = true)]
			public string description { get; set; }
		}
	}
}
