/*
 * Converts between XML text and WBXML for several document types: XML to normalized XML, XML to
 * WBXML, and WBXML back to XML. Each public method loads its input into a reader and picks a root
 * node class from the root element name, or from the first token and public id. That node tree
 * parses the rest of the input and then writes the output. Wireless Village and WAP provisioning
 * roots first get token tables, and for provisioning a data model, from embedded text resources,
 * and their XML is validated against embedded DTDs. All state lives in static fields: the reader
 * chain, a DTD error flag and an error list that every step appends to. Each public method ends by
 * turning that list into a string array and clearing it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Schema;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace ozWBXML
{
	/// <summary>
	/// All members are static. The public entry points are XML2XML, XML2WBXML and WBXML2XML; the
	/// protected helpers below do the reading, checking and table loading for them, through the
	/// shared static fields.
	/// </summary>
	public class ozWBXML
	{
        // statics für XML Reader
        protected static MemoryStream ms = null;
        /// <summary>
        /// The reader that all XML reading uses. string2XMLTextReader and
        /// string2XMLTextReaderKeepDOCTYPE replace it, and the DTD checks swap it out and back
        /// while ReadFromXML is inside its loop, so ReadFromXML's next xr.Read() continues on
        /// whatever reader the check left here.
        /// </summary>
        protected static XmlTextReader xr = null;
        /// <summary>
        /// Validating wrapper around xr, created only by the DTD checks. It stays null until one of
        /// them has run, so closeXMLTextReader must tolerate a null here.
        /// </summary>
        protected static XmlReader rd = null;

		/// <summary>
		/// ozXMLError objects collected by every step of a conversion, including the validation
		/// handler and the table loaders. It is only emptied by makeErrorArray, so errors of one
		/// call are reported by that call's errorArray.
		/// </summary>
		protected static ArrayList errorList = new ArrayList();
		/// <summary>
		/// Set to false at the start of ReadFromXML and to true by xmlRS_ValidationEventHandler;
		/// ReadFromXML reads it right after each DTD check to decide whether to stop.
		/// </summary>
		protected static bool dtdError = false;

        /// <summary>
        /// Always written as the first output line by createXMLStart, whatever declaration the
        /// input had.
        /// </summary>
        public const string xmlStartString = "<?xml version=\"1.0\"?>";
        /// <summary>
        /// Written after the declaration only when the parsed root is an ozXMLNodeWPDNode.
        /// </summary>
        public const string doctypeStringWPD =
            "<!DOCTYPE wap-provisioningdoc PUBLIC \"-//WAPFORUM//DTD PROV 1.0//EN\" \"http://www.wapforum.org/DTD/prov.dtd\">";
        /// <summary>
        /// Used to strip the input's declaration. (.)+ is greedy but does not cross a line break,
        /// so it matches from "&lt;?xml version=" to the last "?&gt;" on that same line.
        /// </summary>
        public const string xmlStartStringRegExp = "<\\?xml version=(.)+\\?>";
        /// <summary>
        /// Written after the declaration only when the parsed root is an
        /// ozXMLNodeCharacteristicList.
        /// </summary>
        public const string doctypeString = "<!DOCTYPE CHARACTERISTIC-LIST SYSTEM " +
		"\"file://c:/settingspush/settings.dtd\">";
		/// <summary>
		/// Strips comments. It matches from "&lt;!-" to the first "--&gt;" only if no '&gt;' lies
		/// in between, so a comment that contains '&gt;' is left in place.
		/// </summary>
		public const string xmlCommentRegExp = "<!-[^>]*-->";

        // Konvertieren XML->XML
        public static string XML2XML(string sourceXMLText, string newLineString, ref string[] errorArray)
        {
            // Stays empty if anything fails before createXMLStart runs, so the method then returns
            // an empty string.
            StringBuilder newText = new StringBuilder();
            ozXMLNode rootNode = null;

            // The outer try catches failures while building the reader itself, where the inner
            // finally would not run.
            try
            {
                // The reader's text has its DOCTYPE, XML declaration and comments removed first,
                // so xr never sees a DTD of the input.
                string2XMLTextReader(sourceXMLText);    // Text in XML-Reader kopieren

                try
                {
                    // rootNode stays null for an unsupported root, a failed DTD check or a table
                    // that could not be loaded; the cause is then in errorList.
                    ReadFromXML(ref sourceXMLText, ref rootNode);
                    // The header depends on the type of rootNode, so it is written only after
                    // parsing. It is written even when rootNode is null, in which case the output
                    // is just the XML declaration.
                    createXMLStart(newText, ref rootNode, newLineString);

                    if (rootNode != null)
                    {
                        rootNode.toXML(newText, newLineString); // neues XML
                    }
				}
                catch (Exception ex)
                {
                    ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                    errorList.Add(err);
                }
                finally
				{
					// This also closes whatever reader a DTD check left in xr.
					closeXMLTextReader();
				}
			}
            catch(Exception ex)
			{
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                errorList.Add(err);
			}

			// A null errorArray means no errors. Clearing the list here keeps errors from reaching
			// the next call.
			errorArray = makeErrorArray();
			return newText.ToString();
		}
        // Konvertieren XML->WBXML
        public static string XML2WBXML(string sourceXMLText, ref string[] errorArray)
        {
            // Receives the WBXML as characters; it stays empty unless parsing finished with no
            // errors at all.
            StringBuilder newText = new StringBuilder();
            ozXMLNode rootNode = null;

            try
            {
                string2XMLTextReader(sourceXMLText);    // Text in XML-Reader kopieren

                try
                {
                    ReadFromXML(ref sourceXMLText, ref rootNode);

                    // Encoding happens only with an empty errorList, so one DTD or table error
                    // suppresses all output. The root is matched by nodename in this order.
                    if (rootNode != null && errorList.Count == 0 && rootNode.nodename == "WV-CSP-Message")
                    {   // Hauptinfostructure ist Wireless Village
                        // currentCodePage is static and may still hold the page left by an earlier
                        // conversion, so it is set back to 0 before the header and body are
                        // written.
                        ozBaseThingsForWBXML.currentCodePage = 0;
                        // startWBXMLCode writes the header into newText before toWBXML appends the
                        // body. The two numbers differ per document type: 3,1 here, 3,11 for
                        // provisioning and 1,1 on the next path.
                        ozBaseThingsForWBXML.startWBXMLCode(newText, 3, 1);
                        rootNode.toWBXML(newText, errorList);
                    }
                    else if (rootNode != null && errorList.Count == 0 && rootNode.nodename == "wap-provisioningdoc")
                    {   // Hauptinfostructure ist WAP Provisioning Doc
                        ozBaseThingsForWBXML.currentCodePage = 0;
                        ozBaseThingsForWBXML.startWBXMLCode(newText, 3, 11);
                        rootNode.toWBXML(newText, errorList);
                    }
                    else if (rootNode != null && errorList.Count == 0)
                    {   // Hauptinfostructure ist SyncML
                        ozBaseThingsForWBXML.startWBXMLCode(newText, 1, 1);
                        rootNode.toWBXML(newText, errorList);
                    }
                    else if (rootNode != null && errorList.Count == 0 && rootNode.nodename == "si")
                    {   // Hauptinfostructure ist Service Indicator
                        ozBaseThingsForWBXML.currentCodePage = 0;
                        ozBaseThingsForWBXML.startWBXMLCode(newText, 2, 5);
                        rootNode.toWBXML(newText, errorList);
                    }
                }
				catch(Exception ex)
                {
                    ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                    errorList.Add(err);
                }
                finally
				{
					closeXMLTextReader();
				}
			}
            catch(Exception ex)
			{
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                errorList.Add(err);
			};

			// The same cleanup as in XML2XML: the list is turned into the returned array and
			// cleared.
			errorArray = makeErrorArray();
			return newText.ToString();
		}

        // Lesen vom XML-Reader
        protected static void ReadFromXML(ref string sourceXmlText, ref ozXMLNode rootNode)
		{
			// DTDs herausfiltern
            string sXMLTextWoDTD = sourceXmlText;
            // The DTD checks work on this copy because they prepend their own internal DOCTYPE,
            // which needs the text free of the input's DOCTYPE, declaration and comments.
            // sourceXmlText itself is not changed.
            ReplaceAllUnusableElement(ref sXMLTextWoDTD);

            // Cleared before any check, so a true value seen below comes from this call's
            // validation.
            dtdError = false;
			// Walks every node, but only Element nodes are acted on. The loop keeps reading after
			// a root's fromXML returns, so any further element is dispatched by name as well,
			// depending on where fromXML left the reader.
			while(xr.Read() == true)
			{
				switch(xr.NodeType)
				{
				case XmlNodeType.Element:
                    // This name is compared case-insensitively through ToUpper; all other root
                    // names must match exactly.
                    if (xr.Name.ToUpper() == "CHARACTERISTIC-LIST")
                    {   // Root ist SyncML
						rootNode = new ozXMLNodeCharacteristicList();
						rootNode.fromXML(xr, errorList);
					}
                    else if (xr.Name == "SyncSettings")
                    {   // Root ist SyncSettings
						rootNode = new ozXMLNodeSMLSyncSettings();
						rootNode.fromXML(xr, errorList);
					}
					else if(xr.Name == "WV-CSP-Message")
					{	// Root ist WV-CSP-Message
						// The check replaces xr and, when it completes, leaves the new reader on
						// the root element again. A validation error sets dtdError and ends
						// reading with rootNode still null.
						dtdCheckWV(ref sXMLTextWoDTD, xr.Name);
                        if (dtdError == true) return;

                        // Daten holen
						ArrayList[] nodeInfoListByCodePage = null;
						ArrayList[] valueInfoListByCodePage = null;
						// Both arrays start null. If the node file fails, the loader returns
						// before assigning the value array, so the null test below catches that
						// case.
						loadWirelessVillageInfo(ref nodeInfoListByCodePage, ref valueInfoListByCodePage);
						if(nodeInfoListByCodePage == null || valueInfoListByCodePage == null)
							return;

						// ozXMLNodeWVNode erzeugen
						rootNode = new ozXMLNodeWVNode("WV-CSP-Message",
													ref nodeInfoListByCodePage,
													ref valueInfoListByCodePage);
						// The node parses its subtree from the reader that dtdCheckWV positioned
						// on the root.
						rootNode.fromXML(xr, errorList);
					}
                    else if (xr.Name == "wap-provisioningdoc")
                    {	// Root ist wap-provisioningdoc
                        // The same pattern as the Wireless Village branch, but the whole text is
                        // validated as one document against the provisioning DTD.
                        dtdCheckWPD(ref sXMLTextWoDTD, xr.Name);
                        if (dtdError == true) return;

						// Daten holen
						ArrayList[] nodeInfoListByCodePage = null;
						ArrayList[] valueInfoListByCodePage = null;
						loadProvisioningDocInfo(ref nodeInfoListByCodePage, ref valueInfoListByCodePage);
						if(nodeInfoListByCodePage == null || valueInfoListByCodePage == null)
							return;

                        // Datenmodell erzeugen
                        ozDataModelForWAPProv provDataModel = null;
                        // Builds the nested characteristic and parm model from an embedded
                        // resource. A format error lands in errorList, which also stops XML2WBXML
                        // from encoding.
                        loadWAPProvDataModel(ref provDataModel);
						if(provDataModel == null) return;

						// ozXMLNodeWPDNode erzeugen
						rootNode = new ozXMLNodeWPDNode("wap-provisioningdoc",
													ref nodeInfoListByCodePage,
													ref valueInfoListByCodePage,
													ref provDataModel);
						rootNode.fromXML(xr, errorList);
					}
					else
					{
                        // rootNode stays null and the loop goes on; the error alone makes
                        // XML2WBXML produce nothing.
                        string errorText =
                            "Root element (" + xr.Name + ") is not supported!";
                        ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, errorText);
                        errorList.Add(err);
					};
					break;
				}
			}
		}

        // DTD Check für String mit WV Information
        protected static bool dtdCheckWV(ref string sourceXmlText, string rootElement)
		{
            // Validates the message in up to three pieces, each against its own embedded DTD: the
            // message with TransactionContent's inner text cut out, that inner text with
            // PresenceSubList's inner text cut out, and the PresenceSubList inner text. Each piece
            // is wrapped in a plain start and end tag.
            try
            {
                // "WV-CSP-Message"
                string sTA = "", sSL = "";
				string sT = sourceXmlText;
				// The search includes the trailing space, so only a start tag with attributes is
				// found; a bare <TransactionContent> leaves sTA empty and that piece is skipped.
				int pos1 = sT.IndexOf("<TransactionContent ");
				int pos2 = -1;
                int pos3 = sT.IndexOf("</TransactionContent>");
				if(pos1 >= 0)
				{
                    pos2 = sT.IndexOf(">", pos1);
                    sT.Substring(pos1, pos2 - pos1 + 1);    // "<TransactionContent"
                    // This is the text between the end of the start tag and the closing tag. For
                    // <TransactionContent a="1"><X/></TransactionContent> sTA becomes "<X/>" and
                    // sT keeps the empty element.
                    sTA = sT.Substring(pos2 + 1, pos3 - pos2 - 1);  // Nutzdaten
                    // Replace removes every occurrence of that inner text from sT, not only the
                    // one at pos1.
                    sT = sT.Replace(sTA, "");
                    // It is re-wrapped without the original attributes so it can be validated as a
                    // document of its own.
                    sTA = "<TransactionContent>" + sTA + "</TransactionContent>";
                }
                // "TransactionContent"
                pos1 = sTA.IndexOf("<PresenceSubList ");
                pos3 = sTA.IndexOf("</PresenceSubList>");
				if(pos1 >= 0)
				{
                    pos2 = sTA.IndexOf(">", pos1);
                    sTA.Substring(pos1, pos2 - pos1 + 1);   // "PresenceSubList"
                    sSL = sTA.Substring(pos2 + 1, pos3 - pos2 - 1);  // Nutzdaten
                    sTA = sTA.Replace(sSL, "");
                    sSL = "<PresenceSubList>" + sSL + "</PresenceSubList>";
                }
                // Index i-1 pairs each piece with its DOCTYPE root name and with the DTD resource
                // number i.
                string[] XMLs = new string[] { sT, sTA, sSL };
                string[] roots = new string[] { "WV-CSP-Message",
                                                "TransactionContent",
                                                "PresenceSubList" };
                // i starts at 1 to match the resource names; for i = 2 the resource is "<assembly
                // name>.infofiles.dtdWV2.dtd" and the DOCTYPE root is TransactionContent.
                for (int i = 1; i <= 3; i++)
                {
                    // An empty piece means its element was not found, so it is not validated.
                    if (XMLs[i - 1] == "") continue;

                    // GetManifestResourceStream returns null for an unknown name, and StreamReader
                    // then throws; the catch below records that.
                    string dtdFileName = Assembly.GetExecutingAssembly().GetName().Name
                        + ".infofiles.dtdWV" + i.ToString() + ".dtd";
                    StreamReader sr = new StreamReader(
                        Assembly.GetExecutingAssembly().GetManifestResourceStream(dtdFileName));

                    StringBuilder sb = new StringBuilder();
                    // Builds "<!DOCTYPE root [ DTD text ]>" followed by the piece, so validation
                    // uses an internal subset and nothing is fetched from outside.
                    sb.Append("<!DOCTYPE " + roots[i - 1] + " \n[\n");
                    sb.Append(sr.ReadToEnd());
                    sr.Close();
                    sb.Append("\n]\n>\n");
                    sb.Append(XMLs[i - 1]);

                    // The caller's reader is closed here and replaced by one over the DOCTYPE
                    // document; the KeepDOCTYPE variant does not strip the DOCTYPE just built.
                    xr.Close();
                    string2XMLTextReaderKeepDOCTYPE(sb.ToString());

                    XmlReaderSettings tmpSettings = new XmlReaderSettings();
                    tmpSettings.ValidationType = ValidationType.DTD;
                    tmpSettings.ValidationEventHandler += new ValidationEventHandler(xmlRS_ValidationEventHandler);
                    // Reading to the end makes the wrapper validate the whole piece; each problem
                    // goes to xmlRS_ValidationEventHandler, while an XmlException goes to the
                    // catch.
                    rd = XmlReader.Create(xr, tmpSettings);
                    while (rd.Read()) ;
                    rd.Close();
                }
                // XmlReader xr zurückholen
                string2XMLTextReader(sourceXmlText);
                while (xr.Read() == true)
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.Name == rootElement) break;
                }

                return true;
			}
            catch(Exception ex)
			{
				// Any exception, such as a missing resource, a closing tag not found (pos3 of -1
				// makes Substring throw) or malformed XML, is recorded as a semantics error.
				// dtdError is not set here.
				ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, ex.Message);
				errorList.Add(err);
				return false;
			}
		}
        // DTD Check für String mit WPD Information
        protected static bool dtdCheckWPD(ref string sourceXmlText, string rootElement)
        {
            // The same steps as dtdCheckWV, but the text is validated as one document against
            // dtdWPD.dtd, with rootElement as the DOCTYPE root.
            try
            {
                string dtdFileName = Assembly.GetExecutingAssembly().GetName().Name
                        + ".infofiles.dtdWPD.dtd";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(dtdFileName));

                StringBuilder sb = new StringBuilder();
                sb.Append("<!DOCTYPE " + rootElement + " \n[\n");
                sb.Append(sr.ReadToEnd());
                sr.Close();
                sb.Append("\n]\n>\n");
                // sourceXmlText is the stripped copy from ReadFromXML, so the document gets
                // exactly one DOCTYPE.
                sb.Append(sourceXmlText);


                // The caller's reader is replaced; the lines after the validation loop rebuild it
                // and position it on the root again.
                xr.Close();
                string2XMLTextReaderKeepDOCTYPE(sb.ToString());

                XmlReaderSettings tmpSettings = new XmlReaderSettings();
                tmpSettings.ValidationType = ValidationType.DTD;
                tmpSettings.ValidationEventHandler += new ValidationEventHandler(xmlRS_ValidationEventHandler);
                rd = XmlReader.Create(xr, tmpSettings);
                while (rd.Read()) ;
                rd.Close();

                // XmlReader xr zurückholen
                string2XMLTextReader(sourceXmlText);
                // Stops on the first element named rootElement, leaving xr where ReadFromXML
                // expects it.
                while (xr.Read() == true)
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.Name == rootElement) break;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures are recorded as semantics errors and reported by returning false.
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, ex.Message);
                errorList.Add(err);
                return false;
            }
        }
        // DTD Check für String mit SI Information
        protected static bool dtdCheckSI(ref string sourceXmlText, string rootElement)
		{
            // The same steps as dtdCheckWPD, using the dtdSI.dtd resource.
            try
            {
                string dtdFileName = Assembly.GetExecutingAssembly().GetName().Name
                        + ".infofiles.dtdSI.dtd";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(dtdFileName));

                StringBuilder sb = new StringBuilder();
                sb.Append("<!DOCTYPE " + rootElement + " \n[\n");
                sb.Append(sr.ReadToEnd());
                sr.Close();
                sb.Append("\n]\n>\n");
                sb.Append(sourceXmlText);


                xr.Close();
                string2XMLTextReaderKeepDOCTYPE(sb.ToString());

                XmlReaderSettings tmpSettings = new XmlReaderSettings();
                tmpSettings.ValidationType = ValidationType.DTD;
                tmpSettings.ValidationEventHandler += new ValidationEventHandler(xmlRS_ValidationEventHandler);
                rd = XmlReader.Create(xr, tmpSettings);
                while (rd.Read()) ;
                rd.Close();

                // XmlReader xr zurückholen
                string2XMLTextReader(sourceXmlText);
                while (xr.Read() == true)
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.Name == rootElement) break;
                }

                return true;
            }
            catch (Exception ex)
            {
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, ex.Message);
                errorList.Add(err);
                return false;
            }
        }
    
        // XML Validierungshandler
        private static void xmlRS_ValidationEventHandler(object sender, ValidationEventArgs e)
		{
			// Each validation message becomes an error. All readers are then closed and dtdError
			// is set, which makes ReadFromXML return with no root once the check has finished.
			errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN_TAG, e.Message));

			closeXMLTextReader();
			dtdError = true;
        }

        // Konvertieren XML->XML (neue XMLTextReader erstellen)
		protected static void string2XMLTextReader(string sText)
		{
            // Stripping first keeps the input's DOCTYPE away from the reader.
            ReplaceAllUnusableElement(ref sText);

            // The text is turned into bytes with the shared CurrentEncoding and read back from
            // memory.
            ms = new MemoryStream(ozBaseThingsForWBXML.CurrentEncoding.GetBytes(sText));
			xr = new XmlTextReader(ms);
			// With no resolver, XmlTextReader does not load external DTDs or entities.
			xr.XmlResolver = null;
		}

        // alle nicht unterstützen externen Referenzen entfernen
        protected static void ReplaceAllUnusableElement(ref string sText)
        {
            // dtd entfernen
            Regex rx = new Regex("<!DOCTYPE[^>]*>", RegexOptions.IgnoreCase);
            // This removes from "<!DOCTYPE" up to the first '>', so a DOCTYPE whose internal
            // subset contains '>' is cut off at that point, not removed whole.
            sText = rx.Replace(sText, "");
            // xml Element entfernen
            rx = new Regex(xmlStartStringRegExp, RegexOptions.IgnoreCase);
            // Any declaration is removed; createXMLStart writes its own declaration on output.
            sText = rx.Replace(sText, "");
            // Kommentare entfernen
            rx = new Regex(xmlCommentRegExp, RegexOptions.IgnoreCase);
            // Comments go last, after the DOCTYPE and declaration patterns have run.
            sText = rx.Replace(sText, "");
        }

		// Konvertieren XML->XML (neue XMLTextReader erstellen)
		protected static void string2XMLTextReaderKeepDOCTYPE(string sText)
		{
            // Comments and the declaration are stripped but the DOCTYPE is kept, because its
            // internal subset is what the validating reader checks against.
            Regex rx = new Regex(xmlCommentRegExp, RegexOptions.IgnoreCase);
            sText = rx.Replace(sText, "");
            // xml-Element entfernen
            rx = new Regex(xmlStartStringRegExp, RegexOptions.IgnoreCase);
            sText = rx.Replace(sText, "");

            ms = new MemoryStream(ozBaseThingsForWBXML.CurrentEncoding.GetBytes(sText));
            xr = new XmlTextReader(ms);
            // Again with no resolver, so only the embedded internal subset is used.
            xr.XmlResolver = null;
		}

        // Reader schließen
		protected static void closeXMLTextReader()
		{
			// Each Close has its own try, so a null rd, which is the case before any DTD check, or
			// an already closed member does not stop the others. The fields are left pointing at
			// the closed objects.
			try{rd.Close();}
            catch (Exception) { } 
			try{xr.Close();}
            catch (Exception) { } 
			try{ms.Close();}
            catch (Exception) { } 
		}

        // XML-Kopf aufbauen
        protected static void createXMLStart(StringBuilder sb, ref ozXMLNode rootNode, string newLineString)
		{
            // The declaration is written even when rootNode is null, which is then the whole
            // output.
            sb.Append(xmlStartString);
			sb.Append(newLineString);
			// The is tests are false for null, so no DOCTYPE is written without a root.
			if(rootNode is ozXMLNodeCharacteristicList)
			{
				sb.Append(doctypeString);
				sb.Append(newLineString);
            }
            else if (rootNode is ozXMLNodeWPDNode)
            {
                sb.Append(doctypeStringWPD);
                sb.Append(newLineString);
			};
		}

        // Errorarray aufbauen
		protected static string[] makeErrorArray()
		{
			// The array is null, not empty, when there are no errors, and callers receive it as
			// such.
			string[] errorArray = null;
            if (errorList.Count > 0)
            {
                errorArray = new string[errorList.Count];
            }

            // With no errors the loop does not run, so the null array is never indexed.
            for (int i = 0; i < errorList.Count; i++)
            {
                errorArray[i] = ((ozXMLError)errorList[i]).ToString(false); // ohne Warnings
            }

            // The list is replaced by a new one, so the next conversion starts with no errors.
            errorList = new ArrayList();   // empty
			return errorArray;
		}

		// Konvertieren WBXML->XML
        public static string WBXML2XML(string sourceWBXMLText, string newLineString, ref string[] errorArray)
		{
			// Receives the rebuilt XML; it stays empty if reading throws before createXMLStart
			// runs.
			StringBuilder newText = new StringBuilder();
			ozXMLNode rootNode = null;

			try
			{
                //WBXML-Reader
                MemoryStream ms = new MemoryStream(ozBaseThingsForWBXML.CurrentEncoding.GetBytes(sourceWBXMLText));
                // The local ms above hides the static field, so this path uses its own streams and
                // closes them itself, not through closeXMLTextReader. Each sr.Read() in
                // ReadFromWBXML returns one decoded character.
                StreamReader sr = new StreamReader(ms);

				try
				{
                    // WBXML-Codepage zurücksetzten
                    ozBaseThingsForWBXML.currentCodePage = 0;
                    // currentCodePage was reset just before this call, so the decode starts on
                    // page 0 whatever an earlier conversion left.
                    ReadFromWBXML(sr, ref rootNode);
                    // The header depends on the root type found, so it is written only after
                    // reading.
                    createXMLStart(newText, ref rootNode, newLineString);

                    if (rootNode != null)
                    {
                        rootNode.toXML(newText, newLineString); // neues XML
                    }
                }
                catch (Exception ex)
                {
                    // The same error type as the outer catch, with a line break appended to the
                    // message.
                    ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message + "\n");
                    errorList.Add(err);
                }
                finally
                {
                    try { sr.Close(); }
                    catch (Exception) { } 
                    try { ms.Close(); }
                    catch (Exception) { } 
                }
            }
            catch(Exception ex)
			{
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_UNKNOWN, ex.Message);
                errorList.Add(err);
			}

			errorArray = makeErrorArray();
			return newText.ToString();
		}

        // Lesen vom WBXML-Reader
        protected static void ReadFromWBXML(StreamReader sr, ref ozXMLNode rootNode)
		{
            // Holds the character that selects the root type.
            int code;
            // Stays -1 if the stream ends before the second header character; -1 never equals 11,
            // so such input takes the non-provisioning paths.
            int newPublicID = -1;

			// WBXML-Kopf erkennen und Stringtabelle einlesen (Version, publicid, charset)
            for (int i = 0; i < 3; i++) 
            {
                // Reads three header characters, keeping only the second as the public id; the
                // first and third are read and dropped. A short stream simply ends the loop.
                if (i == 1)	// publicid einlesen
                {
                    if (sr.Peek() < 0) break;
                    newPublicID = sr.Read();
                }
                else   // sonst NULL Byte überlesen
                {
                    if (sr.Peek() < 0) break;
                    sr.Read();
                }
            }
            // Stringtabelle einlesen
            ozBaseThingsForWBXML.getStringTableFromWBXML(sr, errorList);  

            // überprüfen ob root erkannt wird
            if (sr.Peek() < 0) return;
            // The first token after the string table is taken as the root element's code.
            code = sr.Read();
            // Root ist SyncML 
            if (newPublicID != 11 &&
                (code == 0x5 || code == 0x85 || code == 0x45 || code == 0xC5))
            {
                // The four accepted codes are 0x05 with each combination of the 0x40 and 0x80 bits
                // added, e.g. 0x05 + 0x40 + 0x80 = 0xC5. The code read is handed to the
                // constructor.
                rootNode = new ozXMLNodeCharacteristicList(code);
                rootNode.fromWBXML(sr, errorList);
            }
            // Root ist SyncSettings
            else if (code == 0x55)
            {
                // 0x55 is accepted under any public id.
                rootNode = new ozXMLNodeSMLSyncSettings();
                rootNode.fromWBXML(sr, errorList);
            }
            // Root ist WirelessVillage
            else if (code == 0xC9)
            {
                // Daten holen
                ArrayList[] nodeInfoListByCodePage = null;
                ArrayList[] valueInfoListByCodePage = null;
                // Loaded just as on the XML path; a null array means the node file could not be
                // read, and the error is already in errorList.
                loadWirelessVillageInfo(ref nodeInfoListByCodePage, ref valueInfoListByCodePage);
                if (nodeInfoListByCodePage == null || valueInfoListByCodePage == null) return;

                // ozXMLNodeWVNode erzeugen
                ozBaseThingsForWBXML.currentCodePage = 0;
                // currentCodePage was reset just before this, so the tree starts decoding on page
                // 0.
                rootNode = new ozXMLNodeWVNode(code, ref nodeInfoListByCodePage, ref valueInfoListByCodePage);
                rootNode.fromWBXML(sr, errorList);
            }
            // Root ist WAPProvisioning
            else if (newPublicID == 11 && ((code == 0x5) || (code == 0x45) || (code == 0x85) || (code == 0xc5)))
            {
                // Daten holen
                ArrayList[] nodeInfoListByCodePage = null;
                ArrayList[] valueInfoListByCodePage = null;
                loadProvisioningDocInfo(ref nodeInfoListByCodePage, ref valueInfoListByCodePage);
                if (nodeInfoListByCodePage == null || valueInfoListByCodePage == null) return;

                // Datenmodell erzeugen
                ozDataModelForWAPProv provDataModel = null;
                // Builds the data model the provisioning node is constructed with.
                loadWAPProvDataModel(ref provDataModel);
                if (provDataModel == null) return;

                // ozXMLNodeWPDNode erzeugen
                ozBaseThingsForWBXML.currentCodePage = 0;
                // The code page is reset again because loading the tables does not touch it.
                rootNode = new ozXMLNodeWPDNode(code, ref nodeInfoListByCodePage, ref valueInfoListByCodePage, ref provDataModel);
                rootNode.fromWBXML(sr, errorList);
            }
            else
            {
                // Formats the code as two hex digits, e.g. code 58 gives "Code 3A like root
                // element is not supported in this context!". rootNode stays null, so the output
                // is only the declaration.
                string sCode = String.Format("{0:X2}", code);
                string errorText = "Code " + sCode + " like root element is not supported in this context!";
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, errorText);
                errorList.Add(err);
                return;
            };
		}

        // Lesen der Wireless Village Definitionen (aus Ressourcen)
        protected static void loadWirelessVillageInfo(ref ArrayList[] nodeInfoListByCodePage, ref ArrayList[] valueInfoListByCodePage)
        {
            // The resource holds one block per code page. Slots 0 to 49 are allowed; a page number
            // of 50 or more throws inside the try and is reported as a bad file format.
            nodeInfoListByCodePage = new ArrayList[50];

            // hier die CodePages definieren (noch leer)
            List<string> TagNames = null;
            List<int> TokenBytecodes = null;
            List<string> AttrNames = null;
            List<int> AttrPrefixBytecodes = null;
            // Reassigned by each "_*CODEPAGE*_" line before any block is stored.
            int codePage = 0;

            // CodePages holen
            try
            {
                // The resources are embedded in this assembly and named after it, e.g. "<assembly
                // name>.infofiles.WirelessVillageNodes.txt".
                string nodesFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.WirelessVillageNodes.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(nodesFileName));

                while (sr.EndOfStream == false)
                {
                    string row = sr.ReadLine();
                    if (row.StartsWith("//")) continue;

                    // Lines that match none of the markers are ignored.
                    switch (row)
                    {
                        case "_*CODEPAGE*_":
                            // The number is hex, so "0A" gives page 10. Fresh lists are created so
                            // each page gets its own.
                            codePage = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                            TagNames = new List<string>();
                            TokenBytecodes = new List<int>();
                            AttrNames = new List<string>();
                            AttrPrefixBytecodes = new List<int>();
                            break;
                        case "_*/CODEPAGE*_":
                            // The four lists are stored in a fixed order (names, tokens, attribute
                            // names, attribute prefixes); the node classes read them by that
                            // position.
                            nodeInfoListByCodePage[codePage] = new ArrayList();
                            nodeInfoListByCodePage[codePage].Add(TagNames);
                            nodeInfoListByCodePage[codePage].Add(TokenBytecodes);
                            nodeInfoListByCodePage[codePage].Add(AttrNames);
                            nodeInfoListByCodePage[codePage].Add(AttrPrefixBytecodes);
                            break;
                        case "_*TAGS*_":
                            string w;
                            // Each tag is four lines: name, hex token, attribute name, attribute
                            // prefix. Reaching end of file inside the block makes a later Parse
                            // get null and throw, which is reported by the catch.
                            while (true)
                            {
                                w = sr.ReadLine();
                                if (w == "_*/TAGS*_") break;
                                // TagName
                                TagNames.Add(w);
                                // Tokenbytecode
                                w = sr.ReadLine();
                                // Tokens are hex, e.g. "1F" gives 31.
                                TokenBytecodes.Add(Int32.Parse(w, NumberStyles.HexNumber));
                                // AttrName
                                AttrNames.Add(sr.ReadLine());
                                // AttrPrefixBytecode
                                w = sr.ReadLine();
                                // Attribute prefixes are decimal; an empty line stores -1.
                                if (w == "")
                                    AttrPrefixBytecodes.Add(-1);
                                else
                                    AttrPrefixBytecodes.Add(Int32.Parse(w));
                            }
                            break;
                    }
                }
                sr.Close();
            }
            catch (Exception)
            {
                // nodeInfoListByCodePage is already allocated, but the method returns before
                // valueInfoListByCodePage is assigned, so the caller's null test sees the failure.
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "WirelessVilageNodes.txt has bad file format!");
                errorList.Add(err);
                return;
            }


            // Werte holen
            valueInfoListByCodePage = new ArrayList[1];
            // Values are one flat list on a single page 0.
            List<string> Values = new List<string>();
            List<int> Bytecodes = new List<int>();
            codePage = 0;
            try
            {
                string valuesFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.WirelessVillageValues.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(valuesFileName));

                // Pairs of lines: a value, then its hex bytecode. The first empty line, or end of
                // file, ends the list.
                while (sr.EndOfStream == false)
                {
                    string w = sr.ReadLine();
                    if (w.StartsWith("//")) continue;
                    if (w == "") break; // Werte identifiziert
                    // Wert
                    Values.Add(w);
                    // Bytecode
                    w = sr.ReadLine();
                    Bytecodes.Add(Int32.Parse(w, NumberStyles.HexNumber));
                }
                sr.Close();
                // Stores Values and Bytecodes in that order in slot 0.
                valueInfoListByCodePage[codePage] = new ArrayList();
                valueInfoListByCodePage[codePage].Add(Values);
                valueInfoListByCodePage[codePage].Add(Bytecodes);
            }
            catch (Exception)
            {
                // valueInfoListByCodePage is already non-null here, so on this failure only the
                // error in errorList tells the caller that something went wrong.
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "WirelessVillageValues.txt has bad file format!");
                errorList.Add(err);
                return;
            } 
        }

        // Lesen der WAP-Provisioning-Definitionen (aus Ressourcen)
        protected static void loadProvisioningDocInfo(ref ArrayList[] ChTypesNameAndBytecode,
            ref ArrayList[] ParmNamesBytecodesLengthAndPossibleValuesBytecodes)
        {
            // One slot per code page, 0 to 49. Each filled slot holds the type names and their
            // bytecodes.
            ChTypesNameAndBytecode = new ArrayList[50];

            // CH Types
            // hier die CodePages definieren (noch leer)
            List<string> ChTypeNames = new List<string>();
            List<int> ChTypeBytecodes = new List<int>();
            List<string> CharParmNames = null;
            List<int> CharParmBytecodes = null;
            List<int> CharParmLengths = null;
            List<string> CharParmPossVal = null;
            ArrayList CharParmPVAL = new ArrayList();
            ArrayList[] PVALName = new ArrayList[50];
            List<string> PvalValNames = new List<string>();
            List<int> PvalBytecodes = new List<int>();
            try
            {
                // Layout: "_*CP*_" and a hex page number, then pairs of name and hex bytecode
                // lines, until an empty line or end of file.
                string wptFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.WAPProvCharacteristicTypes.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(wptFileName));

                // -1 means no page has been opened yet.
                int codePage = -1;
                while (sr.EndOfStream == false)
                {
                    string w = sr.ReadLine();
                    if (w.StartsWith("//")) continue;
                    if (w == "") break; // alle Typen eingelesen

                    if (w == "_*CP*_")
                    {
                        // A page's lists are stored when the next "_*CP*_" arrives and are then
                        // replaced. Entries listed before the first marker are not cleared, so
                        // they end up in the first page.
                        if (codePage != -1)
                        {
                            ChTypesNameAndBytecode[codePage] = new ArrayList();
                            ChTypesNameAndBytecode[codePage].Add(ChTypeNames);
                            ChTypesNameAndBytecode[codePage].Add(ChTypeBytecodes);

                            ChTypeNames = new List<string>();
                            ChTypeBytecodes = new List<int>();
                        }
                        codePage = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Each type is a name line followed by a hex bytecode line.
                        ChTypeNames.Add(w);
                        ChTypeBytecodes.Add(Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber));
                    }
                }
                sr.Close();
                // Stores the last page after the loop; a final page with no entries is not stored.
                if (ChTypeNames.Count != 0 && codePage != -1)
                {
                    ChTypesNameAndBytecode[codePage] = new ArrayList();
                    ChTypesNameAndBytecode[codePage].Add(ChTypeNames);
                    ChTypesNameAndBytecode[codePage].Add(ChTypeBytecodes);
                }
            }
            catch (Exception)
            {
                // Returning here leaves the second array unassigned, so it stays null for the
                // caller's null test.
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "WAPProvCharacteristicTypes.txt has bad file format!");
                errorList.Add(err);
                return;
            }



            // hier die CodePages definieren (noch leer)
            ParmNamesBytecodesLengthAndPossibleValuesBytecodes = new ArrayList[50];
            // Fresh lists for the parm file; the values given to these variables at declaration
            // are not used.
            CharParmNames = new List<string>();
            CharParmBytecodes = new List<int>();
            CharParmLengths = new List<int>();
            CharParmPossVal = new List<string>();
            CharParmPVAL = new ArrayList();
            PVALName = new ArrayList[50];
            PvalValNames = new List<string>();
            PvalBytecodes = new List<int>();

            // Parms holen
            try
            {
                // Layout per page as in the types file, but each parm entry spans five lines plus
                // an optional value block.
                string wpmFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.WAPProvParmNames.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(wpmFileName));

                // -1 until the first "_*CP*_"; entries before it stay in the lists and go to the
                // first page, as in the types file.
                int codePage = -1;
                while (sr.EndOfStream == false)
                {
                    string w = sr.ReadLine();
                    if (w.StartsWith("//")) continue;
                    if (w == "") break; // alle Typen eingelesen

                    if (w == "_*CP*_")
                    {
                        if (codePage != -1)
                        {
                            // Each page slot holds five items in this order: names, bytecodes,
                            // lengths, possible-value strings and the per-parm value tables.
                            ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage] = new ArrayList();
                            ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmNames);
                            ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmBytecodes);
                            ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmLengths);
                            ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmPossVal);
                            ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmPVAL);

                            CharParmNames = new List<string>();
                            CharParmBytecodes = new List<int>();
                            CharParmLengths = new List<int>();
                            CharParmPossVal = new List<string>();
                            CharParmPVAL = new ArrayList();
                        }
                        codePage = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Entry layout: name, hex bytecode, decimal length (empty gives -1),
                        // possible-values text (empty gives ""), then either "_*PV*_" or another
                        // line.
                        CharParmNames.Add(w);
                        CharParmBytecodes.Add(Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber));
                        w = sr.ReadLine();
                        if (w == "")
                            CharParmLengths.Add(-1);
                        else
                            CharParmLengths.Add(Int32.Parse(w));
                        w = sr.ReadLine();
                        if (w == "")
                            CharParmPossVal.Add("");
                        else
                            CharParmPossVal.Add(w);


                        // PVAL Liste auslesen
                        w = sr.ReadLine();
                        // The fifth line is always consumed. Only "_*PV*_" opens a value block;
                        // anything else stores null, which keeps CharParmPVAL aligned by index
                        // with CharParmNames.
                        if(w == "_*PV*_")
                        {
                            w = sr.ReadLine();
                            int codePageP = -1;
                            while (w != "_*/PV*_" && sr.EndOfStream == false)
                            {
                                if (w == "_*CP*_")
                                {
                                    if (codePageP != -1)
                                    {
                                        PVALName[codePageP] = new ArrayList();
                                        PVALName[codePageP].Add(PvalValNames);
                                        PVALName[codePageP].Add(PvalBytecodes);

                                        PvalValNames = new List<string>();
                                        PvalBytecodes = new List<int>();
                                    }
                                    // The page number is hex, like the other code page numbers in
                                    // these files.
                                    codePageP = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                                }
                                else
                                {
                                    PvalValNames.Add(w);
                                    PvalBytecodes.Add(Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber));
                                }
                                w = sr.ReadLine();
                            }
                            // Stores the block's last page; the lists are renewed so the next parm
                            // starts empty.
                            if (PvalValNames.Count != 0 && codePageP != -1)
                            {
                                PVALName[codePageP] = new ArrayList();
                                PVALName[codePageP].Add(PvalValNames);
                                PVALName[codePageP].Add(PvalBytecodes);

                                PvalValNames = new List<string>();
                                PvalBytecodes = new List<int>();
                            }
                            // Each parm gets its own 50-slot array indexed by code page; a new
                            // array is made so parms never share one.
                            CharParmPVAL.Add(PVALName);
                            PVALName = new ArrayList[50];
                        }
                        else
                        {
                            CharParmPVAL.Add(null);
                        }
                    }
                }
                sr.Close();
                // Stores the last parm page, as in the types file.
                if (CharParmNames.Count != 0 && codePage != -1)
                {
                    ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage] = new ArrayList();
                    ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmNames);
                    ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmBytecodes);
                    ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmLengths);
                    ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmPossVal);
                    ParmNamesBytecodesLengthAndPossibleValuesBytecodes[codePage].Add(CharParmPVAL);
                }
            }
            catch (Exception)
            {
                // The parm array is already allocated and may hold the pages stored before the
                // failure; only errorList records that it is incomplete.
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "WAPProvParmNames.txt has bad file format!");
                errorList.Add(err);
            }
        }

        // Lesen der SI-Definitionen (aus Ressourcen)
        protected static void loadSIInfo(ref ArrayList[] nodeInfoListByCodePage,
                ref ArrayList[] AttrNamesBytecodesAndPossibleValuesBytecodes)
        {
            // The same block format and 50-page limit as the Wireless Village node file.
            nodeInfoListByCodePage = new ArrayList[50];

            // hier die CodePages definieren (noch leer)
            List<string> TagNames = null;
            List<int> TokenBytecodes = null;
            List<string> AttrNames = null;
            List<int> AttrPrefixBytecodes = null;
            int codePage = 0;

            // CodePages holen
            try
            {
                // Reads "<assembly name>.infofiles.SINodes.txt".
                string nodesFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.SINodes.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(nodesFileName));

                while (sr.EndOfStream == false)
                {
                    string row = sr.ReadLine();
                    if (row.StartsWith("//")) continue;

                    // The same markers as in loadWirelessVillageInfo, handled with an if chain
                    // instead of a switch.
                    if (row == "_*CODEPAGE*_")
                    {
                        codePage = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                        TagNames = new List<string>();
                        TokenBytecodes = new List<int>();
                        AttrNames = new List<string>();
                        AttrPrefixBytecodes = new List<int>();
                    }
                    else if (row == "_*/CODEPAGE*_")
                    {
                        nodeInfoListByCodePage[codePage] = new ArrayList();
                        nodeInfoListByCodePage[codePage].Add(TagNames);
                        nodeInfoListByCodePage[codePage].Add(TokenBytecodes);
                        nodeInfoListByCodePage[codePage].Add(AttrNames);
                        nodeInfoListByCodePage[codePage].Add(AttrPrefixBytecodes);
                    }
                    else if (row == "_*TAGS*_")
                    {
                        // Tag entries are four lines each, as in the Wireless Village node file.
                        string w;
                        while (true)
                        {
                            w = sr.ReadLine();
                            if (w == "_*/TAGS*_") break;
                            // TagName
                            TagNames.Add(w);
                            // Tokenbytecode
                            w = sr.ReadLine();
                            TokenBytecodes.Add(Int32.Parse(w, NumberStyles.HexNumber));
                            // AttrName
                            AttrNames.Add(sr.ReadLine());
                            // AttrPrefixBytecode
                            w = sr.ReadLine();
                            if (w == "")
                                AttrPrefixBytecodes.Add(-1);
                            else
                                AttrPrefixBytecodes.Add(Int32.Parse(w));
                        }
                    }
                }
                sr.Close();
            }
            catch (Exception)
            {
                // Returning here leaves the attribute array unassigned, so a caller testing it for
                // null sees the failure.
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "SINodes.txt has bad file format!");
                errorList.Add(err);
                return;
            }


            // Werte holen
            AttrNamesBytecodesAndPossibleValuesBytecodes = new ArrayList[50]; 
            // Lists for the current attribute page; they are stored and renewed when the next
            // "_*CODEPAGE*_" line arrives.
            List<string> ValueNames = new List<string>();
            List<int> ValueBytecodes = new List<int>();
            List<int> ValueLengths = new List<int>();
            List<string> ValuePossValue = new List<string>();
            ArrayList ValuePOSTR = new ArrayList();
            ArrayList[] PostrName = new ArrayList[50];
            List<string> PostrValue = new List<string>();
            List<int> PostrBytecode = new List<int>();
            try
            {
                // Layout: "_*CODEPAGE*_" and a hex page, then attribute entries, until an empty
                // line or end of file.
                string attrTokensFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.SIAttrTokens.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(attrTokensFileName));

                // -1 until the first page marker; as in the provisioning files, earlier entries go
                // to the first page.
                codePage = -1;
                while (sr.EndOfStream == false)
                {
                    string w = sr.ReadLine();
                    if (w.StartsWith("//")) continue;
                    if (w == "") break; // Werte identifiziert

                    if (w == "_*CODEPAGE*_")
                    {
                        if (codePage != -1)
                        {
                            // Each page slot holds names, bytecodes, lengths, possible values and
                            // the per-attribute prefix tables, in that order.
                            AttrNamesBytecodesAndPossibleValuesBytecodes[codePage] = new ArrayList();
                            AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValueNames);
                            AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValueBytecodes);
                            AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValueLengths);
                            AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValuePossValue);
                            AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValuePOSTR);

                            ValueNames = new List<string>();
                            ValueBytecodes = new List<int>();
                            ValueLengths = new List<int>();
                            ValuePOSTR = new ArrayList();
                        }
                        codePage = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                    }
                    else
                    {
                        // Entry order here is name, hex bytecode, possible value, then length,
                        // which is the reverse of the provisioning parm file's length-then-values
                        // order.
                        ValueNames.Add(w);
                        ValueBytecodes.Add(Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber));
                        w = sr.ReadLine();
                        if (w == "")
                            ValuePossValue.Add("");
                        else
                            ValuePossValue.Add(w);
                        w = sr.ReadLine();
                        if (w == "")
                            ValueLengths.Add(-1);
                        else
                            ValueLengths.Add(Int32.Parse(w));
                        w = sr.ReadLine();
                        if (w == "_*PREF*_")
                        {
                            w = sr.ReadLine();
                            int codePageP = -1;
                            while (w != "_*/PREF*_" && sr.EndOfStream == false)
                            {
                                if (w == "_*CP*_")
                                {
                                    if (codePageP != -1)
                                    {
                                        PostrName[codePageP] = new ArrayList();
                                        PostrName[codePageP].Add(PostrValue);
                                        PostrName[codePageP].Add(PostrBytecode);

                                        PostrValue = new List<string>();
                                        PostrBytecode = new List<int>();
                                    }
                                    codePageP = Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber);
                                }
                                else
                                {
                                    PostrValue.Add(w);
                                    PostrBytecode.Add(Int32.Parse(sr.ReadLine(), NumberStyles.HexNumber));
                                }
                                w = sr.ReadLine();
                            }
                            if (PostrValue.Count != 0 && codePageP != -1)
                            {
                                PostrName[codePageP] = new ArrayList();
                                PostrName[codePageP].Add(PostrValue);
                                PostrName[codePageP].Add(PostrBytecode);

                                PostrValue = new List<string>();
                                PostrBytecode = new List<int>();
                            }
                            // Each attribute gets its own 50-slot prefix array, replaced
                            // afterwards so attributes do not share one.
                            ValuePOSTR.Add(PostrName);
                            PostrName = new ArrayList[50];
                        }
                        else
                        {
                            ValuePOSTR.Add(null);
                        }
                    }
                }
                sr.Close();
                // Stores the last page after the loop.
                if (ValueNames.Count != 0 && codePage != -1)
                {
                    AttrNamesBytecodesAndPossibleValuesBytecodes[codePage] = new ArrayList();
                    AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValueNames);
                    AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValueBytecodes);
                    AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValueLengths);
                    AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValuePossValue);
                    AttrNamesBytecodesAndPossibleValuesBytecodes[codePage].Add(ValuePOSTR);
                }
            }
            catch (Exception)
            {
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "SIAttrTokens.txt has bad file format!");
                errorList.Add(err);
            }
        }

        // Lesen Konfigurationsdatenmodell für wap-provisioning
        protected static void loadWAPProvDataModel(ref ozDataModelForWAPProv provDataModel)
        {
            // A new model is always assigned first, even when reading fails later, so errors show
            // only in errorList.
            provDataModel = new ozDataModelForWAPProv();

            try
            {
                string wpdmFileName = Assembly.GetExecutingAssembly().GetName().Name
                    + ".infofiles.WAPProvDataModel.txt";
                StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(wpdmFileName));
                // Only lines outside a root block are scanned here: "//" lines are skipped, an
                // empty line ends reading, and other lines are ignored.
                while (sr.Peek() >= 0)
                {
                    string s = sr.ReadLine();
                    if (s.StartsWith("//")) continue;
                    if (s == "") break; // alle Typen eingelesen
                    if (s == "_*ROOTCH*_")
                    {   // Rootcharacteristic gefunden
                        provDataModel.AddRootChs(buildCharacteristicInfo(sr));
                        continue;
                    }
                }
                sr.Close();
            }
            catch (Exception)
            {
                ozXMLError err = new ozXMLError(ozXMLError.OZ_ERROR_TYPE_ERROR_IN_SEMANTICS, "WAPProvDataModel.txt has bad file format!");
                errorList.Add(err);
                return;
            }
        }
        protected static ozChsAndParms buildCharacteristicInfo(StreamReader sr)
        {
            // Null until the name line has been read; a "_*CH*_" or "_*PARM*_" line before it
            // throws, which loadWAPProvDataModel reports as a bad format.
            ozChsAndParms ocp = null;

            // Peek stops the loop at end of file, which makes the method return null.
            while (sr.Peek() >= 0)
            {
                string s = sr.ReadLine();
                switch (s)
                {
                    // Both closing markers end the current level and hand the built node to the
                    // caller.
                    case "_*/CH*_":
                        return ocp;
                    case "_*/ROOTCH*_":
                        return ocp;
                    case "_*CH*_":
                        ocp.AddCharacteristic(buildCharacteristicInfo(sr));
                        continue;
                    case "_*PARM*_":
                        // Each parm is three lines: name and two decimal numbers. End of file
                        // inside the block makes Parse get null and throw.
                        while ((s = sr.ReadLine()) != "_*/PARM*_")
                        {
                            ocp.AddParmData(new ozOneParmData(s,
                                Int32.Parse(sr.ReadLine()),
                                Int32.Parse(sr.ReadLine())));
                        }
                        continue;
                }
                // Every line that is not one of the markers starts a new node, replacing any node
                // this level had already built.
                ocp = new ozChsAndParms(s,
                    Int32.Parse(sr.ReadLine()),
                    Int32.Parse(sr.ReadLine()));
            }

            // Reached only when the file ends before a closing marker.
            return null;
        }
    }
}
