/*
 * Captures a Windows Forms control tree as a serializable tree of ozGUIForm nodes. Each node holds
 * a control's layout, colours, font and per-type extras kept in OptionalProp, and links to its
 * children through childProp. CreateFrom walks the live controls once, building the nodes and
 * filling a flat name-to-value settings cache. saveLayout and loadLayout persist the whole tree
 * with BinaryFormatter, while saveForm and loadForm persist only the settings. updateValues pushes
 * a settings table back onto the tree, and onto the live control when a node still references one,
 * keeping the cache in step. Fonts and colours are also stored as converter strings so XML
 * serialization, which skips the typed properties, still carries them; the XmlInclude attributes
 * list the optional-property types the ArrayList may hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using System.Globalization;

using OzCommon;

namespace ozForm {
	/// <summary>
	/// GUI form
	/// </summary>
	[Serializable()]
	[XmlIncludeAttribute(typeof(ozGUIForm.ozOptionalPropListBox))]
	[XmlIncludeAttribute(typeof(ozGUIForm.ozOptionalPropComboBox))]
	[XmlIncludeAttribute(typeof(ozGUIForm.ozOptionalPropChecked))]
	[XmlIncludeAttribute(typeof(ozGUIForm.ozOptionalPropTextBoxBase))]
	[XmlIncludeAttribute(typeof(ozGUIForm.ozOptionalPropButtonBase))]
	[XmlIncludeAttribute(typeof(ozGUIForm.ozOptionalPropLabel))]
	public class ozGUIForm {
	#region trivial properties
		private string			name;					// Name
		private string			parentName;					// Parent Name
		/// <summary>
		/// The live control this node was built from. It is not serialized, so a tree from
		/// loadLayout has null here, and updateValues then changes only the stored values, not any
		/// control.
		/// </summary>
		[NonSerialized()]
		[XmlIgnore]
		public  System.Windows.Forms.Control parentControl;
		private string			text;					// Text
		private int				tabIndex;				// TabIndex
		private System.Windows.Forms.Padding	padding;				// Padding
		private System.Windows.Forms.Padding	margin;					// Margin
		private bool			visible;				// Visible
		private object			tag;					// Tag
		private string			typestr;				// typestr
		/// <summary>
		/// Starts at -1 with an empty string from the constructor; updateValues copies a setting's
		/// error code and text here for the matching node.
		/// </summary>
		private int				configErrorCode;		// ErrorCode
		private string			configErrorString;		// ErrorString

		/// <summary>
		/// Name of the enclosing control's node, or "AllParent" for the root; radio buttons use it
		/// to find their group setting.
		/// </summary>
		public string ParentName { get { return parentName; } set { parentName = value; } }
		[XmlIgnore()]
		public string ConfigErrorString { get { return configErrorString; } set { configErrorString = value; } }
		[XmlIgnore()]
		public int ConfigErrorCode { get { return configErrorCode; } set { configErrorCode = value; } }
		public string Typestr { get { return typestr; } set { typestr = value; } }
		/// <summary>
		/// Copied from the control; for radio buttons in a named group, updateValues compares it
		/// (or Text when it is null) with the setting to decide which button is checked.
		/// </summary>
		public object Tag { get { return tag; } set { tag = value; } }
		public bool Visible { get { return visible; } set { visible = value; } }
		public Padding Margin { get { return margin; } set { margin = value; } }
		public Padding Padding { get { return padding; } set { padding = value; } }
		public int TabIndex { get { return tabIndex; } set { tabIndex = value; } }
		public string Text { get { return text; } set { text = value; } }
		public string Name { get { return name; } set { name = value; } }
	#endregion

		/// <summary>
		/// The converters are not serialized; recreateConverters rebuilds them after
		/// BinaryFormatter deserialization, and every font and colour accessor depends on them.
		/// </summary>
		[NonSerialized()]
		private System.Drawing.FontConverter	fc;
		[NonSerialized()]
		private System.Drawing.ColorConverter	cc;
		private System.Drawing.Font  font;			//Font
		public int HTMLFontHeight = 0;
		public string HTMLFontStyle = "";
		public Dictionary<double, string> HTMLFontStyleMultiplied = new Dictionary<double, string>();
		private string strf;
		private System.Drawing.Color backColor;		// BackColor
		private string strfc;
		private System.Drawing.Color foreColor;		// ForeColor
		private string strbc;

		/// <summary>
		/// Child nodes in the order the controls appear in Controls; each child is added only after
		/// its own subtree is built.
		/// </summary>
		public ArrayList childProp;					// childProp;
		/// <summary>
		/// Per-type extras, and a control can get several. A CheckBox is also a ButtonBase, so it
		/// gets both an ozOptionalPropButtonBase and an ozOptionalPropChecked; the getOptionalProp
		/// getters return the first entry of each type.
		/// </summary>
		public ArrayList OptionalProp;				// OptionalProp;

		private System.Drawing.Point location;		// Location
		private System.Drawing.Size	size;			// Size

		public System.Drawing.Size Size {
			get { return size; }
			set { size = value; }
		}
		public System.Drawing.Point Location {
			get { return location; }
			set { location = value; }
		}
		/// <summary>
		/// Colours and the font are exposed twice: XmlSerializer skips the typed properties, and
		/// the string properties written as BackColorString, ForeColorString and FontString carry
		/// the same values in XML.
		/// </summary>
		[XmlIgnore()]
		public Color BackColor {
			get { return getBackColor(); }
			set { setBackColor(value); }
		}
		[XmlElement("BackColorString")]
		public string Strbc {
			get { return strbc; }
			set { setBackColorStr(value); }
		}
		[XmlIgnore()]
		public Color ForeColor {
			get { return getForeColor(); }
			set { setForeColor(value); }
		}
		[XmlElement("ForeColorString")]
		public string Strfc {
			get { return strfc; }
			set { setForeColorStr(value); }
		}
		[XmlIgnore()]
		public Font Font {
			get { return getFont(); }
			set { setFont(value); }
		}
		[XmlElement("FontString")]
		public string Strf {
			get { return strf; }
			set { setFontStr(value); }
		}

		/// <summary>
		/// Flat cache mapping setting names to string values, filled by CreateFrom and kept current
		/// by updateValues. saveForm writes exactly this table, so it is empty until one of those
		/// has run.
		/// </summary>
		[XmlIgnore()]
		private ozHashtable ozSettingsArray = new ozHashtable();

	#region Font serialization
		private void setFontStr(string value) {
			try {
				font = (System.Drawing.Font)fc.ConvertFromString(strf);
				strf = value;
			} catch {
			}
		}
		/// <summary>
		/// Parses the stored string on every read instead of returning the font field, so each call
		/// yields a new Font, or null when the string cannot be converted.
		/// </summary>
		private System.Drawing.Font getFont() {
			try {
				return (Font)fc.ConvertFromString(strf);
			} catch {
				return null;
			}
		}
		/// <summary>
		/// The string form is written first; if conversion throws, neither field changes and the
		/// exception is swallowed.
		/// </summary>
		private void setFont(System.Drawing.Font value) {
			try {
				strf = fc.ConvertToString(value);
				font = value;
			} catch {
			}
		}
	#endregion

	#region BackColor serialization
		private void setBackColorStr(string value) {
			try {
				backColor = (System.Drawing.Color)cc.ConvertFromString(strbc);
				strbc = value;
			} catch {
			}
		}
		/// <summary>
		/// Returns Color.Empty instead of throwing when the stored string cannot be parsed;
		/// getForeColor below does the same.
		/// </summary>
		private System.Drawing.Color getBackColor() {
			try {
				return (Color)cc.ConvertFromString(strbc);
			} catch {
				return System.Drawing.Color.Empty;
			}
		}
		private void setBackColor(System.Drawing.Color value) {
			try {
				strbc = cc.ConvertToString(value);
				backColor = value;
			} catch {
			}
		}
	#endregion

	#region ForeColor serialization
		private void setForeColorStr(string value) {
			try {
				foreColor = (System.Drawing.Color)cc.ConvertFromString(strfc);
				strfc = value;
			} catch {
			}
		}
		private System.Drawing.Color getForeColor() {
			try {
				return (Color)cc.ConvertFromString(strfc);
			} catch {
				return System.Drawing.Color.Empty;
			}
		}
		private void setForeColor(System.Drawing.Color value) {
			try {
				strfc = cc.ConvertToString(value);
				foreColor = value;
			} catch {
			}
		}
	#endregion


	#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ozGUIForm() {
			// Both lists are created here so that iterateControl can add children and extras to a
			// new node straight away.
			childProp = new ArrayList();
			OptionalProp = new ArrayList();

			visible = true;
			font = null;
			foreColor = Color.Empty;
			backColor = Color.Empty;

			// The converters must exist before the string forms of the empty font and colours are
			// computed below.
			fc   = new System.Drawing.FontConverter();
			cc   = new System.Drawing.ColorConverter();

			strf = fc.ConvertToString(font);
			strfc= cc.ConvertToString(foreColor);
			strbc= cc.ConvertToString(backColor);

			// -1 with an empty string marks "no error", the same values resetErrorCodes writes
			// back into settings.
			configErrorCode = -1;
			configErrorString = "";

			// Each node starts with the identity translator; ToHTML with a translator replaces it
			// on the node it is called on.
			tr = new translatorFunction(trdefault);
		}

		/// <summary>
		/// BinaryFormatter calls this after deserializing a node. Without it the accessors would
		/// hit null converters and fall back to a null font and Color.Empty.
		/// </summary>
		[OnDeserialized()]
		private void recreateConverters(StreamingContext context) {
			fc   = new System.Drawing.FontConverter();
			cc   = new System.Drawing.ColorConverter();
		}
	#endregion

	#region public methods
		/// <summary>
		/// Creates GUI description according to given control
		/// </summary>
		/// <param name="control">Parent control</param>
		public void CreateFrom(System.Windows.Forms.Control control) {
			// The root node takes the control's own properties at depth 0, and the settings cache
			// is filled as a side effect. Calling this twice on one node appends a second set of
			// children to childProp.
			parentControl = control;
			iterateControl(this, control, 0, ozSettingsArray);
		}

		/// <summary>
		/// Save layout from GUI description into filename file
		/// </summary>
		/// <param name="fileName">input file name</param>
		/// <param name="guiForm">Input GUI data structure</param>
		/// <param name="errorMessage">Output error message</param>
		public static bool saveLayout(string fileName, ozGUIForm guiForm, out string errorMessage) {
			// FileMode.Create creates or truncates the file before anything is written, so a
			// failure inside the try returns false with a message and leaves the file empty or
			// partly written.
			bool retVal = true;
			errorMessage = "";
			using (System.IO.FileStream myFileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None)) {
				BinaryFormatter formatter = new BinaryFormatter();
				try {
					// The HTML conversion runs first, inside the same try, so an exception there
					// also returns false and nothing is serialized.
					ozGUIForm2HTML.ConvertFormToHTML(guiForm, false);
					formatter.Serialize(myFileStream, guiForm);
				} catch (Exception e) {
					errorMessage = "Cannot save layout into " + fileName + ". " + e.Message;
					retVal = false;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Loads layout from fileName file into GUI description
		/// </summary>
		/// <param name="fileName">input file name</param>
		/// <param name="guiForm">Output GUI data structure</param>
		/// <param name="errorMessage">Output error message</param>
		public static bool loadLayout(string fileName, out ozGUIForm guiForm, out string errorMessage) {
			// The two catch levels cover opening the file (missing file, no access) and a stream
			// that does not deserialize to an ozGUIForm; both leave guiForm null and return false
			// with a message naming the file.
			bool retVal = true;
			errorMessage = "";
			guiForm = null;
			try {
			// FileShare.ReadWrite lets the layout be read while another handle has the file open
			// for writing.
			using (System.IO.FileStream myFileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)) {
				BinaryFormatter formatter = new BinaryFormatter();
				try {
					guiForm = (ozGUIForm)formatter.Deserialize(myFileStream);
				} catch (Exception e) {
					errorMessage = "Cannot load layout from " + fileName + ". " + e.Message;
					retVal = false;
				}
			}
			} catch (Exception ex) {
				errorMessage = "Cannot load layout from " + fileName + ". " + ex.Message;
				retVal = false;
			}
			return retVal;
		}
	#endregion

	#region private methods
		/// <summary>
		/// Turns the selected items into their ToString text. The result is never null, only empty
		/// when nothing is selected.
		/// </summary>
		private string[] selectedObjectCollection2StringArr(ListBox.SelectedObjectCollection itemlist) {
			string[] retVal = new string[itemlist.Count];
			for (int i=0; i<itemlist.Count; i++) {
				retVal[i] = itemlist[i].ToString();
			}
			return retVal;
		}
	#endregion

		/// <summary>
		/// Depth-first copy of the control tree. At depth 0, parentProp is filled from the root
		/// control itself. Then a node is built for each child, typed extras are attached, and the
		/// child's settings entry goes into mySettings. Controls that have children are recursed
		/// into before their node is appended to parentProp.childProp.
		/// </summary>
		private void iterateControl(ozGUIForm parentProp, System.Windows.Forms.Control parent, int depth, ozHashtable mySettings) {
			if (depth == 0) {
				parentProp.parentControl = parent;
				parentProp.Font			 = parent.Font;
				parentProp.Name			 = parent.Name;
				parentProp.Location		 = parent.Location;
				parentProp.Typestr		 = parent.GetType().ToString();
				parentProp.Size			 = parent.Size;
				parentProp.Text			 = parent.Text;
				parentProp.TabIndex	 	 = parent.TabIndex;
				parentProp.Padding		 = parent.Padding;
				parentProp.Margin		 = parent.Margin;
				parentProp.Visible       = parent.Visible;
				parentProp.Tag			 = parent.Tag;
				parentProp.ForeColor     = parent.ForeColor;
				parentProp.BackColor     = parent.BackColor;
				// The root gets the fixed parent name "AllParent"; children take the Name of the
				// node above them.
				parentProp.ParentName	 = "AllParent";
			}
			foreach (System.Windows.Forms.Control control in parent.Controls) {
				ozGUIForm currProp = new ozGUIForm();
				currProp.parentControl	= control;
				currProp.Font			= control.Font;
				currProp.Name			= control.Name;
				currProp.Location		= control.Location;
				currProp.Typestr		= control.GetType().ToString();
				currProp.Size			= control.Size;
				currProp.Text			= control.Text;
				currProp.TabIndex	 	= control.TabIndex;
				currProp.Padding		= control.Padding;
				currProp.Margin			= control.Margin;
				currProp.Visible		= control.Visible;
				currProp.Tag			= control.Tag;
				currProp.ForeColor		= control.ForeColor;
				currProp.BackColor		= control.BackColor;
				currProp.ParentName		= parentProp.Name;
				
				if (control is TextBoxBase) {
					ozOptionalPropTextBoxBase optionalProp = new ozOptionalPropTextBoxBase();
					optionalProp.Multiline        = ((System.Windows.Forms.TextBoxBase)control).Multiline;
					optionalProp.ReadOnly         = ((System.Windows.Forms.TextBoxBase)control).ReadOnly;
					currProp.OptionalProp.Add(optionalProp);
					// Text boxes store their text under their own name.
					mySettings.Add(currProp.Name, currProp.Text);
				}
				// These checks are not exclusive: CheckBox and RadioButton derive from ButtonBase,
				// so they pass this test as well as their own below.
				if (control is ButtonBase) {
					ozOptionalPropButtonBase optionalProp = new ozOptionalPropButtonBase();
					optionalProp.TextAlign = ((System.Windows.Forms.ButtonBase)control).TextAlign;
					currProp.OptionalProp.Add(optionalProp);
				}
				if (control is Label) {
					ozOptionalPropLabel optionalProp = new ozOptionalPropLabel();
					optionalProp.TextAlign = ((System.Windows.Forms.Label)control).TextAlign;
					currProp.OptionalProp.Add(optionalProp);
				}
				if (control is CheckBox) {
					ozOptionalPropChecked optionalProp = new ozOptionalPropChecked();
					optionalProp.Checked        = ((System.Windows.Forms.CheckBox)control).Checked;
					currProp.OptionalProp.Add(optionalProp);
					// Check boxes are stored as "on" or "off"; for example, a checked box named
					// Debug gives Debug=on.
					if (optionalProp.Checked) {
						mySettings.Add(currProp.Name, "on");
					} else {
						mySettings.Add(currProp.Name, "off");
					}
				}
				if (control is RadioButton) {
					ozOptionalPropChecked optionalProp = new ozOptionalPropChecked();
					optionalProp.Checked        = ((System.Windows.Forms.RadioButton)control).Checked;
					currProp.OptionalProp.Add(optionalProp);
					// A radio group is stored under the container's name, with the checked
					// button's name as the value. A GroupBox Mode holding a checked Fast gives
					// Mode=Fast; unchecked buttons add nothing.
					if (optionalProp.Checked) {
						mySettings.Add(parent.Name, currProp.Name);
					}
				}
				if (control is ComboBox) {
					ozOptionalPropComboBox optionalProp = new ozOptionalPropComboBox();
					// Items are copied before SelectedItem is set, because that setter ignores any
					// value not already in Items.
					for (int i=0; i<((ComboBox)control).Items.Count; i++) {
						optionalProp.Items.Add(((ComboBox)control).Items[i]);
					}
					optionalProp.SelectedItem   = ((System.Windows.Forms.ComboBox)control).SelectedItem;
					currProp.OptionalProp.Add(optionalProp);
					// No selection is stored as an empty string.
					if (optionalProp.SelectedItem != null) {
						mySettings.Add(currProp.Name, optionalProp.SelectedItem.ToString());
					} else {
						mySettings.Add(currProp.Name, "");
					}
				}
				if (control is ListBox) {
					ozOptionalPropListBox optionalProp = new ozOptionalPropListBox();
					for (int i=0; i<((ListBox)control).Items.Count; i++) {
						optionalProp.Items.Add(((ListBox)control).Items[i]);
					}
					optionalProp.SelectedItems  = selectedObjectCollection2StringArr(((System.Windows.Forms.ListBox)control).SelectedItems);
					currProp.OptionalProp.Add(optionalProp);
					if (optionalProp.SelectedItems != null) {
						// Multiple selections are joined into one string by SelectedItemString,
						// with ';' escaping.
						mySettings.Add(currProp.Name, optionalProp.SelectedItemString);
					} else {
						mySettings.Add(currProp.Name, "");
					}
				}
				// Recursion happens before the node is added, so each childProp list holds fully
				// built subtrees.
				if (control.Controls.Count > 0) { 
					iterateControl(currProp, control, depth+1, mySettings);
				}
				parentProp.childProp.Add(currProp);
			}
		}


	#region TextBoxBase
		[Serializable()]
		public class ozOptionalPropTextBoxBase {
			private bool multiline;
			private bool readOnly;
			public bool ReadOnly {
				get { return readOnly; }
				set { readOnly = value; }
			}
			public bool Multiline {
				get { return multiline; }
				set { multiline = value; }
			}
			public ozOptionalPropTextBoxBase() {
				this.multiline = false;
				this.readOnly = false;
			}
		}
	#endregion

	#region ButtonBase
		[Serializable()]
		public class ozOptionalPropButtonBase {
			private ContentAlignment textAlign;
			public ContentAlignment TextAlign {
				get { return textAlign; }
				set { textAlign = value; }
			}
			public ozOptionalPropButtonBase() {
				this.textAlign = ContentAlignment.TopLeft;
			}
		}
	#endregion

	#region Label
		[Serializable()]
		public class ozOptionalPropLabel {
			private ContentAlignment textAlign;
			public ContentAlignment TextAlign {
				get { return textAlign; }
				set { textAlign = value; }
			}
			public ozOptionalPropLabel() {
				this.textAlign = ContentAlignment.TopLeft;
			}
		}
	#endregion

	#region Checked
		/// <summary>
		/// Shared by check boxes and radio buttons; for an _ON/_OFF radio pair, updateValues sets
		/// the two instances to opposite states.
		/// </summary>
		[Serializable()]
		public class ozOptionalPropChecked {
			private bool iamchecked;
			public bool Checked {
				get { return iamchecked; }
				set { iamchecked = value; }
			}
			public ozOptionalPropChecked() {
				this.iamchecked = false;
			}
		}
	#endregion

	#region ComboBox
		[Serializable()]
		public class ozOptionalPropComboBox {
			public ArrayList Items;
			private object selectedItem;
			public object SelectedItem {
				get { return selectedItem; }
				// Values not in Items are dropped silently and the previous selection stays.
				// Contains uses Equals, so an int 5 does not match a string "5".
				set { if (Items.Contains(value)) selectedItem = value; }
			}
			public ozOptionalPropComboBox() {
				this.Items = new ArrayList();
				this.selectedItem = null;
			}
		}
	#endregion

	#region ListBox
		[Serializable()]
		public class ozOptionalPropListBox {
			public ArrayList Items;
			private string[] selectedItems;
			public string[] SelectedItems {
				get { return selectedItems; }
				set { selectedItems = value; }
			}
			/// <summary>
			/// Encodes the selection as one string: each backslash is doubled, each ';' becomes
			/// '\;', and items are joined by ';'. For example, ["a;b", "c"] gives a\;b;c, and no
			/// selection gives an empty string.
			/// </summary>
			public string SelectedItemString {
				get {
						string[] items = selectedItems;
						if ((items != null) && (items.Length > 0)) {
							string retVal = items[0].Replace(@"\",@"\\").Replace(@";",@"\;");
							for (int i=1; i<items.Length; i++) {
								retVal = retVal + ";" + items[i].Replace(@"\",@"\\").Replace(@";",@"\;");
							}
							return retVal;
						} else return "";
				}
				set {
						// Escaped backslashes and separators are swapped for placeholder tokens
						// before splitting on ';' and restored afterwards. a\;b;c becomes
						// "a__SEP__b;c", splits into two parts and ends as ["a;b", "c"]. An empty
						// string yields one empty item, not an empty array.
						string[] items = value.Replace(@"\\",@"__BACKSLASH__").Replace(@"\;",@"__SEP__").Split(new char[]{';'});
						for (int i=0; i<items.Length; i++) items[i] = items[i].Replace(@"__BACKSLASH__",@"\").Replace(@"__SEP__",@";");
						selectedItems = items;
				}
			}
			public ozOptionalPropListBox() {
				this.Items = new ArrayList();
				// Starts empty rather than null, so the getter returns "" for a new instance.
				this.selectedItems = new string[0];
			}
		}
	#endregion

	#region ozOptionalProp Getters
		/// <summary>
		/// Each getter returns the first entry of its type in OptionalProp, or null when the list
		/// is null or has none. Update code that dereferences the result relies on iterateControl
		/// having added the matching entry.
		/// </summary>
		[XmlIgnore()]
		public ozOptionalPropTextBoxBase getOptionalPropTextBoxBase {
			get {
				if (OptionalProp != null) {
					for (int i=0; i<OptionalProp.Count; i++) {
						if ((OptionalProp[i]) is ozOptionalPropTextBoxBase) return (ozOptionalPropTextBoxBase)(OptionalProp[i]);
					}
				}
				return null;
			}
		}
		[XmlIgnore()]
		public ozOptionalPropButtonBase getOptionalPropButtonBase {
			get {
				if (OptionalProp != null) {
					for (int i=0; i<OptionalProp.Count; i++) {
						if ((OptionalProp[i]) is ozOptionalPropButtonBase) return (ozOptionalPropButtonBase)(OptionalProp[i]);
					}
				}
				return null;
			}
		}
		[XmlIgnore()]
		public ozOptionalPropLabel getOptionalPropLabel {
			get {
				if (OptionalProp != null) {
					for (int i=0; i<OptionalProp.Count; i++) {
						if ((OptionalProp[i]) is ozOptionalPropLabel) return (ozOptionalPropLabel)(OptionalProp[i]);
					}
				}
				return null;
			}
		}
		[XmlIgnore()]
		public ozOptionalPropChecked getOptionalPropChecked {
			get {
				if (OptionalProp != null) {
					for (int i=0; i<OptionalProp.Count; i++) {
						if ((OptionalProp[i]) is ozOptionalPropChecked) return (ozOptionalPropChecked)(OptionalProp[i]);
					}
				}
				return null;
			}
		}
		[XmlIgnore()]
		public ozOptionalPropComboBox getOptionalPropComboBox {
			get {
				if (OptionalProp != null) {
					for (int i=0; i<OptionalProp.Count; i++) {
						if ((OptionalProp[i]) is ozOptionalPropComboBox) return (ozOptionalPropComboBox)(OptionalProp[i]);
					}
				}
				return null;
			}
		}
		[XmlIgnore()]
		public ozOptionalPropListBox getOptionalPropListBox {
			get {
				if (OptionalProp != null) {
					for (int i=0; i<OptionalProp.Count; i++) {
						if ((OptionalProp[i]) is ozOptionalPropListBox) return (ozOptionalPropListBox)(OptionalProp[i]);
					}
				}
				return null;
			}
		}
	#endregion

	#region HTML conversion
		/// <summary>
		/// Create HTML from GUI, with errors appended into my htmlconversion, no translator function
		/// </summary>
		public string ToHTML(bool displayErrors) {
			// Passes no translator, so whichever translator this node already holds is kept.
			return ToHTML(null, displayErrors);
		}
		/// <summary>
		/// Create HTML from GUI, with errors appended into my htmlconversion, trf
		/// </summary>
		public string ToHTML(translatorFunction trf, bool displayErrors) {
			// A supplied translator replaces tr on this node and stays in place for later calls.
			if (trf!=null) tr = trf;
			return ozGUIForm2HTML.ConvertFormToHTML(this, displayErrors);
		}

		/// <summary>
		/// Translator hook for displayed text; trdefault returns its input unchanged.
		/// </summary>
		public delegate string translatorFunction(string str);
		public static string trdefault(String str) { return str; }

		public translatorFunction tr = new translatorFunction(trdefault);

	#endregion

	#region All Hashtables
		/// <summary>
		/// Applies settings without first running OzValueValidator on each node.
		/// </summary>
		public void updateValues(ozHashtable settings) {
			updateValues(settings, false);
		}
		public void updateValues(ozHashtable settings, bool autocheck) {
			// Order matters: the tree walk first copies each property's error code and text into
			// the nodes, and only then are the errors in settings reset. The nodes keep the errors
			// while settings no longer carry them.
			iterateGUIFormUpdate(this, settings, 0, autocheck, ozSettingsArray);
			resetErrorCodes(settings);
		}
		

		/// <summary>
		/// Only OzValueProperties values are touched; plain values in the table are left as they
		/// are.
		/// </summary>
		private void resetErrorCodes(ozHashtable settings) {
			foreach (object o in settings.Values) {
				if (o is OzValueProperties) {
					(o as OzValueProperties).ErrorCode = -1;
					(o as OzValueProperties).ErrorString = "";
				}
			}
		}

		/// <summary>
		/// Inserts or replaces in the cache, so a setting written twice keeps the later value.
		/// </summary>
		private void updateCachedSettings(string name, string val, ozHashtable cachedSettings) {
			if (cachedSettings.ContainsKey(name)) {
				cachedSettings[name] = val;
			} else {
				cachedSettings.Add(name, val);
			}
		}

		/// <summary>
		/// Applies one settings table to a node and then to all its descendants. A node finds its
		/// setting under ucname + "_PROPERTIES", where ucname is its upper-cased name with any _ON,
		/// _OFF or _LABEL suffix removed, so Debug_ON, Debug_OFF and Debug_LABEL all read
		/// DEBUG_PROPERTIES.
		/// </summary>
		private void iterateGUIFormUpdate(ozGUIForm currGUI, ozHashtable settings, int depth, bool autocheck, ozHashtable cachedSettings) {
			// Everything for this node sits in one try with an empty catch. An exception, such as
			// a missing optional property, skips the rest of this node's update, but the child
			// loop after it still runs.
			try {
				string ucname = currGUI.Name.ToUpper(CultureInfo.InvariantCulture);
				if (ucname.EndsWith("_ON")) { ucname = ucname.Substring(0, ucname.Length-3); }
				else if (ucname.EndsWith("_OFF")) { ucname = ucname.Substring(0, ucname.Length-4); }
				else if (ucname.EndsWith("_LABEL")) { ucname = ucname.Substring(0, ucname.Length-6); }
				else if ((currGUI.Typestr == "System.Windows.Forms.RadioButton") && (settings.ContainsKey(currGUI.ParentName.ToUpper(CultureInfo.InvariantCulture) + "_PROPERTIES"))) {
					// A radio button without a suffix reads its container's setting when one
					// exists; for example, buttons inside Mode read MODE_PROPERTIES.
					ucname = currGUI.ParentName.ToUpper(CultureInfo.InvariantCulture);
				}

				// With autocheck, the node's value is validated before the lookup below, so
				// whatever the validator records in settings is seen in the same pass; loadForm
				// takes this path.
				if (autocheck == true) {
					if (currGUI.Typestr == "System.Windows.Forms.RadioButton") {
						// Radio buttons always validate and look up their container's name,
						// whatever the suffix checks above chose.
						OzValueValidator.CheckValue(null, currGUI.ParentName, settings, null);
						ucname = currGUI.ParentName.ToUpper(CultureInfo.InvariantCulture);
					} else if (currGUI.Typestr == "System.Windows.Forms.ComboBox") {
						ArrayList values = new ArrayList();
						// Combo and list boxes pass the raw value stored under the OZFORM_ key,
						// the prefix loadForm adds, as both the one-entry list of values and the
						// default argument.
						values.Add(settings["OZFORM_" + currGUI.name]);
						OzValueValidator.CheckValue(null, currGUI.name, settings, values, values[0], false, false, false, new OzValueCheckType(OzValueValidator.ValueCheckGeneral), false, null);
					} else if (currGUI.Typestr == "System.Windows.Forms.ListBox") {
						ArrayList values = new ArrayList();
						values.Add(settings["OZFORM_" + currGUI.name]);
						OzValueValidator.CheckValue(null, currGUI.name, settings, values, values[0], false, false, false, new OzValueCheckType(OzValueValidator.ValueCheckGeneral), false, null);
					} else {
						OzValueValidator.CheckValue(null, currGUI.name, settings, null);
					}
				}

				if (settings.ContainsKey(ucname + "_PROPERTIES")) {
					OzValueProperties o = (OzValueProperties)settings[ucname + "_PROPERTIES"];
				
					// The error code and text go only to a node named exactly like the setting or
					// ending in _ON or _LABEL, so an _OFF button never carries the error.
					if ((currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_ON")) || (currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_LABEL")) || (currGUI.Name.ToUpper(CultureInfo.InvariantCulture) == ucname)) {
						currGUI.ConfigErrorCode = o.ErrorCode;
						currGUI.ConfigErrorString = o.ErrorString;	
					}

					// The live control is updated only when this node was built from one; trees
					// from loadLayout change just their stored Text.
					if (currGUI.Typestr == "System.Windows.Forms.TextBox") {
						currGUI.Text = o.GetStringParamValue;
						if (currGUI.parentControl != null) ((System.Windows.Forms.TextBox)currGUI.parentControl).Text = currGUI.Text;
						updateCachedSettings(currGUI.Name, currGUI.Text, cachedSettings);
					} else if (currGUI.Typestr == "System.Windows.Forms.ComboBox") {
						if (o.PossibleValues != null) {
							foreach (object obj in o.PossibleValues) {
								// Possible values are merged into the stored items without
								// duplicates; the live combo box's own list is not changed here.
								if (!currGUI.getOptionalPropComboBox.Items.Contains(obj)) currGUI.getOptionalPropComboBox.Items.Add(obj);
							}
						}
						if (o.ParamValue != null) { // Is it selected item
							// The raw value is tried first; if the setter rejected it because it
							// is not in Items, its string form is tried, for example a stored int
							// 5 against items holding "5".
							currGUI.getOptionalPropComboBox.SelectedItem = o.ParamValue;
							if (currGUI.getOptionalPropComboBox.SelectedItem != o.ParamValue) currGUI.getOptionalPropComboBox.SelectedItem = o.GetStringParamValue;
							if (currGUI.parentControl != null) ((System.Windows.Forms.ComboBox)currGUI.parentControl).Text = o.GetStringParamValue;
							updateCachedSettings(currGUI.Name, o.GetStringParamValue, cachedSettings);
						}
					} else if (currGUI.Typestr == "System.Windows.Forms.ListBox") {
						// Cast of the live control; it is null for trees without one, hence the
						// guards on each use.
						ListBox listBox = (System.Windows.Forms.ListBox)currGUI.parentControl;
						// Unlike for the combo box, possible values replace the list box's items
						// entirely, both in the stored copy and in the live control.
						if (o.PossibleValues != null) {
							if (listBox != null) listBox.BeginUpdate();
							if (listBox != null) listBox.Items.Clear();
							currGUI.getOptionalPropListBox.Items.Clear();						
							foreach (object obj in o.PossibleValues) {
								if (!currGUI.getOptionalPropListBox.Items.Contains(obj)) currGUI.getOptionalPropListBox.Items.Add(obj);
								if (listBox != null) listBox.Items.Add(obj);
							}
							if (listBox != null) listBox.EndUpdate();
						}
						
						// All live selections are cleared first, so a setting without a value
						// leaves the live list with nothing selected.
						if (listBox != null) for (int i=0; i<listBox.Items.Count; i++) listBox.SetSelected(i, false);
						if (o.ParamValue != null) { // Combobox je jedine, co podporuje SelectedItem... Listbox je podobny, ale osetrujeme ho pres SelectedItemString
							// The value is decoded with SelectedItemString's escaping, and each
							// live item is selected when its ToString text equals one of the
							// decoded strings.
							currGUI.getOptionalPropListBox.SelectedItemString = o.GetStringParamValue;
							if (currGUI.parentControl != null) {
								string[] selectedItems = currGUI.getOptionalPropListBox.SelectedItems;
								listBox.BeginUpdate();
								for (int i=0; i<listBox.Items.Count; i++) {
									listBox.SetSelected(i, false);
									for (int ii=0;ii<selectedItems.Length;ii++) {
										if (selectedItems[ii]==listBox.Items[i].ToString()) { listBox.SetSelected(i, true); }
									}
								}
								listBox.EndUpdate();
							}
							updateCachedSettings(currGUI.Name, o.GetStringParamValue, cachedSettings);
						}
					} else if (currGUI.Typestr == "System.Windows.Forms.CheckBox") {
						if (o.GetBoolParamValue) {
							currGUI.getOptionalPropChecked.Checked = true;
						} else {
							currGUI.getOptionalPropChecked.Checked = false;
						}
						// A check box's value reaches the cache only when a live control exists.
						if (currGUI.parentControl != null) {
							((System.Windows.Forms.CheckBox)currGUI.parentControl).Checked = o.GetBoolParamValue;
							updateCachedSettings(currGUI.Name, o.GetStringParamValue, cachedSettings);
						}
					} else if (currGUI.Typestr == "System.Windows.Forms.RadioButton") {
						if (o.GetBoolParamValue) {
							// An _ON/_OFF radio pair mirrors a boolean setting: true checks _ON
							// and clears _OFF, false does the reverse.
							if (currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_ON"))        { currGUI.getOptionalPropChecked.Checked = true;
							} else if (currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_OFF")) { currGUI.getOptionalPropChecked.Checked = false;}
						} else {
							if (currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_ON"))        { currGUI.getOptionalPropChecked.Checked = false;
							} else if (currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_OFF")) { currGUI.getOptionalPropChecked.Checked = true;  }
						}
						// A grouped radio button without a suffix, whose container names the
						// setting, is checked when its Tag (or its Text if Tag is null) equals the
						// setting's string, ignoring case. A setting of FAST checks the button
						// tagged "fast" and clears the others.
						if ((!currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_ON")) && (!currGUI.Name.ToUpper(CultureInfo.InvariantCulture).EndsWith("_OFF")) && (currGUI.ParentName.ToUpper(CultureInfo.InvariantCulture) == o.ParamName.ToUpper(CultureInfo.InvariantCulture))) {
							if (currGUI.Tag == null) {
								if (currGUI.Text.ToUpper(CultureInfo.InvariantCulture) == o.GetStringParamValue.ToUpper(CultureInfo.InvariantCulture)) { currGUI.getOptionalPropChecked.Checked = true;
								} else { currGUI.getOptionalPropChecked.Checked = false; }
							} else {
								if (currGUI.Tag.ToString().ToUpper(CultureInfo.InvariantCulture) == o.GetStringParamValue.ToUpper(CultureInfo.InvariantCulture)) { currGUI.getOptionalPropChecked.Checked = true;
								} else { currGUI.getOptionalPropChecked.Checked = false; }
							}
						}
						if (currGUI.parentControl != null) { 
							((System.Windows.Forms.RadioButton)currGUI.parentControl).Checked = currGUI.getOptionalPropChecked.Checked;
							// The group is cached under the container name with the value
							// upper-cased, for example Mode=FAST.
							updateCachedSettings(currGUI.parentName, o.GetStringParamValue.ToUpper(CultureInfo.InvariantCulture), cachedSettings);
						}
					}
				}

			} catch {
			}

			// Children are visited outside the try, so one failing node does not stop the walk.
			foreach(ozGUIForm gui in currGUI.childProp) {
				iterateGUIFormUpdate(gui, settings, depth+1, autocheck, cachedSettings);
			}
		}
	#endregion

	#region load & save form
		/// <summary>
		/// Loads Hashtable of settings from file & assigns them to GUI elements
		/// </summary>
		public bool loadForm(string fileName, out string errorMessage) {
			ozHashtable settings;
			return loadForm(fileName, out errorMessage, out settings);
		}
		/// <summary>
		/// Loads the file into settings, which is returned unprefixed through the out parameter,
		/// then copies every entry under an OZFORM_ prefix and applies that copy with validation
		/// on. When loading fails, the form is left untouched and Load's message is returned.
		/// </summary>
		public bool loadForm(string fileName, out string errorMessage, out ozHashtable settings) {
			settings = new ozHashtable();
			bool retVal = settings.Load(fileName, out errorMessage);
			if (retVal) {
				ozHashtable Vals = new ozHashtable();
				foreach (string name in settings.Keys) { Vals.Add("OZFORM_" + name, settings[name]); }
				updateValues(Vals, true);
			}
			return retVal;
		}

		/// <summary>
		/// Save Hashtable of settings from GUI elements & save them to specified file
		/// </summary>
		public bool saveForm(string fileName, out string errorMessage) {
			// Writes the settings cache, not the layout; it holds only what CreateFrom and later
			// updates recorded.
			return ozSettingsArray.Save(fileName, out errorMessage);
		}
	#endregion
	}
}
