/*
 * Turns a tree of ozGUIForm nodes describing a Windows Forms layout into one HTML form string of
 * absolutely positioned DIVs, and also supplies a fixed stylesheet for the classes that markup
 * uses. ConvertFormToHTML writes the outer table, form and container, then calls iterateChildGUI,
 * which picks a parse method for each child from its Typestr string; every parse method writes its
 * opening markup, recurses through iterateChildGUI for that child's own children, and closes its
 * DIV. One configErrors builder is passed down the whole recursion to gather each node's
 * ConfigErrorString, and a leading "!displayErrors" marker in it switches off error styling and
 * the Errors tab. Tab pages depend on script order: the tab functions and arrays are written
 * before the first page registers itself, and a closing script shows the first page. Font CSS
 * strings and heights are cached on the ozGUIForm objects themselves, so the first computed value
 * is reused by later calls.
 */
using OzCommon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ozForm
{
    /// <summary>
    /// Holds no state of its own; the only data kept between calls is the font cache written onto
    /// the ozGUIForm objects passed in.
    /// </summary>
    public static class ozGUIForm2HTML
    {

        /// <summary>
        /// The string starts with a space and is never added by ConvertFormToHTML, so the caller
        /// must place it in the page itself. tabactive and tabinactive are swapped by the generated
        /// showPanel script, the three label classes are chosen by getLabelErrorClass, and "form"
        /// is used by most control containers.
        /// </summary>
        public static string getFormCSS()
        {
            return " .formBackground {\r\n" +
            "    background-color:#F1F3F6;\r\n" +
            "}\r\n" +
            ".tabactive {\r\n" +
            "    color: #000000;\r\n" +
            "    background-color: #F1F3F6;\r\n" +
            "}\r\n" +
            ".tabinactive {\r\n" +
            "    color: #6C6C6C; \r\n" +
            "    background-color: #B5B7BA;\r\n" +
            "}\r\n" +
            ".tabactive:link {\r\n" +
            "    color: #000000;\r\n" +
            "}\r\n" +
            ".tabinactive:link {\r\n" +
            "    color: #6C6C6C; \r\n" +
            "}\r\n" +
            ".tabactive:visited {\r\n" +
            "    color: #000000;\r\n" +
            "}\r\n" +
            ".tabinactive:visited {\r\n" +
            "    color: #6C6C6C; \r\n" +
            "}\r\n" +
            ".tabactive:active {\r\n" +
            "    color: #000000;\r\n" +
            "}\r\n" +
            ".tabinactive:active {\r\n" +
            "    color: #6C6C6C; \r\n" +
            "}\r\n" +
            ".label {\r\n" +
            "    color: #000000;\r\n" +
            "    background-color: #F1F3F6;\r\n" +
            "}\r\n" +
            ".label_warn {\r\n" +
            "    color: #D40C0C;\r\n" +
            "    background-color: #F1F3F6;\r\n" +
            "}\r\n" +
            ".label_error {\r\n" +
            "    color: #FF0000;\r\n" +
            "    background-color: #F1F3F6;\r\n" +
            "}\r\n" +
            ".form {\r\n" +
            "    color: #000000;\r\n" +
            "    background-color: #F1F3F6;\r\n" +
            "}";
        }
        // convert the GUIform to HTML string
        public static string ConvertFormToHTML(ozGUIForm currGUI, bool displayErrors)
        {
            // Centering is on by default, so this overload wraps the output in CENTER tags.
            return ConvertFormToHTML(currGUI, displayErrors, true);
        }
        /// <summary>
        /// The markup keeps the literal placeholders $OZFORMACTION and $OZFORMEXTRA, which the
        /// caller has to replace with the form target and any extra fields.
        /// </summary>
        public static string ConvertFormToHTML(ozGUIForm currGUI, bool displayErrors, bool arrangeToCenter)
        {
            StringBuilder text = new StringBuilder();
            StringBuilder configErrors = new StringBuilder();
            // When errors are hidden the marker goes in first, so every later
            // StartsWith("!displayErrors") check sees it even after error text is appended behind
            // it.
            if (!displayErrors)
            {
                // The marker makes the builder non-empty, but the alert further down is reached
                // only when displayErrors is true, so it cannot fire from this text.
                configErrors.AppendLine("!displayErrors");
            }
            if (arrangeToCenter)
            {
                text.AppendLine("<CENTER>");
            }
            text.AppendLine("<TABLE><TR><TD>");
            text.AppendLine("<FORM METHOD=\"POST\" ACTION=\"$OZFORMACTION\">$OZFORMEXTRA");
            // The root container is relative so the absolute children are placed inside it; its
            // height is cut by 36 and its width kept (left is 0), e.g. a 400x300 form gives
            // "width:400px;height:264px;".
            text.AppendLine("<DIV STYLE=\"position:relative;top:0px;left:0px;" +
                            ozGUIForm2HTML.getSizeModified(currGUI, 36, 0) +
                            "background-color:Transparent;" +
                            ozGUIForm2HTML.getFont(currGUI) +
                            ozGUIForm2HTML.getPadding("margin", currGUI.Margin) +
                            ozGUIForm2HTML.getPadding("padding", currGUI.Padding) +
                         "\" ID=\"divContainer_" + currGUI.Name + "\" >");
            // All nested controls, tab scripts and any Errors tab are written here, between the
            // container's opening and closing tags.
            iterateChildGUI(currGUI, text, configErrors);
            text.AppendLine("</DIV>");
            text.AppendLine("</FORM>");
            text.AppendLine("</TD></TR></TABLE>");
            if (arrangeToCenter)
            {
                text.AppendLine("</CENTER>");
            }
            if (displayErrors)
            {
                // The alert appears only when errors are shown and at least one node contributed
                // error text.
                if (configErrors.Length > 0)
                {
                    text.AppendLine("<script language=\"javascript\" type=\"text/javascript\" defer=\"defer\"> alert('There were some errors in your configuration! Please check the Errors tab.'); </script>");
                }
            }
            return text.ToString();
        }
        /// <summary>
        /// ColorTranslator.ToHtml gives a color name for named colors and "#RRGGBB" for others; the
        /// result is handed back through the out parameter.
        /// </summary>
        private static void getBGColor(ozGUIForm currGUI, out string formBGColor)
        {
            formBGColor = System.Drawing.ColorTranslator.ToHtml(currGUI.BackColor);
        }
        //Iterates through the child GUI and appends html code to the stringbuilder
        private static void iterateChildGUI(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // A null node writes nothing; parse methods also skip this call when childProp is
            // null.
            if (currGUI == null) return;
            // errorForm is a template for a generated "Errors" tab page; it copies geometry and
            // font from the first tab page found so that tab lines up with the real ones.
            ozGUIForm errorForm = new ozGUIForm();
            errorForm.tr = currGUI.tr;
            // Keeps the tab script to a single copy per parent and makes sure it is written before
            // the first page's registration script.
            bool tabJSAdded = false;
            string tabpageOrig = "";

            // Each visited node adds its own error text to the shared builder once; nodes whose
            // Name ends in "_LABEL" add nothing.
            if (currGUI.ConfigErrorString.Length > 0 && !currGUI.Name.EndsWith("_LABEL"))
            {
                configErrorString.Append(currGUI.ConfigErrorString);
            }

            foreach (ozGUIForm childGUI in currGUI.childProp)
            {
                // The translator is pushed down before the parse call, because the parse methods
                // translate text through currGUI.tr.
                childGUI.tr = currGUI.tr;
                // Types are matched by exact full type name; anything not listed, including a
                // misspelled name, falls through to parseControl.
                if (childGUI.Typestr == "System.Windows.Forms.Label")
                {
                    parseLabel(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.RadioButton")
                {
                    // The parent's name is passed so radio buttons without an _ON/_OFF suffix are
                    // grouped under their container.
                    parseRadioButton(childGUI, currGUI.Name, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.CheckBox")
                {
                    parseCheckBox(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.TextBox")
                {
                    parseTextBox(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.Button")
                {
                    parseButton(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.ComboBox")
                {
                    parseComboBox(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.ListBox")
                {
                    parseListBox(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.TabPage")
                {
                    // Only the first TabPage child writes the script and fills the errorForm
                    // template; later pages just register themselves.
                    if (!tabJSAdded)
                    {
                        tabJSAdded = true;
                        // The parent name becomes a suffix on the script's variables, so two tab
                        // controls on one page keep separate panel lists.
                        generateTabPageJS(childGUI, currGUI.Name, sb, configErrorString);
                        // Remembered so the closing script can select the first panel of this same
                        // tab control.
                        tabpageOrig = currGUI.Name;
                        errorForm.Typestr = childGUI.Typestr;
                        errorForm.Size = childGUI.Size;
                        errorForm.Location = childGUI.Location;
                        errorForm.Padding = childGUI.Padding;
                        errorForm.Margin = childGUI.Margin;
                        errorForm.ParentName = childGUI.ParentName;
                        errorForm.Font = childGUI.Font;
                    }
                    // The TabControl's name is passed as parent, matching the tabdiv_ strip that
                    // parseTabControl wrote for it.
                    parseTabPage(childGUI, currGUI.Name, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.TabControl")
                {
                    parseTabControl(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.GroupBox")
                {
                    parseGroupBox(childGUI, sb, configErrorString);
                }
                else if (childGUI.Typestr == "System.Windows.Forms.Panel")
                {
                    parsePanel(childGUI, sb, configErrorString);
                }
                else
                {
                    parseControl(childGUI, sb, configErrorString);
                }
            }

            if (tabJSAdded)
            {
                // The Errors tab is added only when error text was gathered, the marker is absent,
                // and this tab control's ParentName ends with "_ConfigForm".
                if (configErrorString.Length > 0 && !configErrorString.ToString().StartsWith("!displayErrors") && currGUI.ParentName.EndsWith("_ConfigForm"))
                {
                    // The name "Errors" gives the link id "Errors_link", which showPanel turns red
                    // every time a tab is shown.
                    errorForm.Name = "Errors";
                    errorForm.Text = "Errors";
                    ozGUIForm tempGUIForm = new ozGUIForm();
                    tempGUIForm.tr = currGUI.tr;
                    // The error text is shown through the normal textbox path as a read-only
                    // multiline TEXTAREA in red.
                    tempGUIForm.Typestr = "System.Windows.Forms.TextBox";
                    ozGUIForm.ozOptionalPropTextBoxBase prop = new ozGUIForm.ozOptionalPropTextBoxBase();
                    prop.Multiline = true;
                    prop.ReadOnly = true;
                    tempGUIForm.OptionalProp.Clear();
                    tempGUIForm.OptionalProp.Add(prop);
                    // Everything gathered so far, including error text from controls written
                    // earlier in the recursion, goes into the text area.
                    tempGUIForm.Text = configErrorString.ToString();
                    tempGUIForm.Name = "ERROR_TEXT";
                    tempGUIForm.Font = errorForm.Font;
                    tempGUIForm.ForeColor = Color.Red;
                    tempGUIForm.BackColor = Color.FromName("Window");
                    tempGUIForm.Size = errorForm.Size;
                    tempGUIForm.Location = errorForm.Location;
                    Size tempSize = tempGUIForm.Size;
                    // The area is kept inside the page, e.g. a 300x200 page gives a 290x160 text
                    // area.
                    tempSize.Width -= 10;
                    tempSize.Height -= 40;
                    tempGUIForm.Size = tempSize;
                    errorForm.childProp.Clear();
                    errorForm.childProp.Add(tempGUIForm);
                    // Anything produced while rendering the Errors tab itself goes into this
                    // throwaway builder, so it cannot grow the shared error text.
                    StringBuilder discardedErrors = new StringBuilder();
                    // The parent argument is the ParentName copied from the first tab page, so the
                    // Errors page is pushed into the panel array named after that value.
                    parseTabPage(errorForm, errorForm.ParentName, sb, discardedErrors);
                }
                sb.AppendLine("<script language=\"JavaScript\" type=\"text/javascript\">");
                // Runs after every page has pushed its name, then shows panels_X[0] by using the
                // "<name>_link" anchor that parseTabPage created as the tab.
                sb.AppendLine("showPanel_" + tabpageOrig + "(document.getElementById(panels_" + tabpageOrig + "[0]+\"_link\"), panels_" + tabpageOrig + "[0])");
                sb.AppendLine("</script>");
            }
        }
        //Writes html-code for groupbox
        private static void parseGroupBox(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // HTMLFontHeight is a cache where 0 means not yet computed; the first call stores
            // Font.Height on the node.
            int height = currGUI.HTMLFontHeight;
            if (height == 0)
            {
                height = currGUI.Font.Height;
                currGUI.HTMLFontHeight = height;
            }
            sb.AppendLine("<DIV STYLE=\"" + getPosition(currGUI) + "\"" + " ID=\"divContainer_" + currGUI.Name + "\" >");
            // The bordered box is pushed down by half a font height and its height cut by the same
            // amount so the title can sit on the top border, e.g. height 14 gives top:7px and
            // height Size.Height-7.
            sb.AppendLine("<DIV CLASS=\"form\" STYLE=\"position:relative;top:" + (height / 2).ToString() + "px;left:0px;" + getSizeModified(currGUI, (height / 2), 0) + "display: block;border: 2px groove #fff;\"" + " ID=\"" + "pan_" + currGUI.Name + "\" >");
            // The title is pulled up by half the height plus 2 (e.g. -9px for height 14) so it
            // overlaps the border line, with side padding around the text.
            sb.AppendLine("<DIV CLASS=\"form\" STYLE=\"position: relative;top: -" + (height / 2 + 2).ToString() + "px;left: 5px;display: inline;" + getFont(currGUI) + "padding-left:4px;padding-right:4px;\"" + " ID=\"" + "title_" + currGUI.Name + "\" >" + textToHTML(currGUI.tr, currGUI.Text));
            sb.AppendLine("</DIV>");
            // Both the border and title DIVs close before the children are written, so child
            // positions are taken from the outer container.
            sb.AppendLine("</DIV>");
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes html code for tabcontrol
        private static void parseTabControl(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // An empty strip with a high z-index placed at the control's location; each tab page's
            // script appends its link anchor into this element's innerHTML.
            sb.AppendLine("<div style=\"z-index:100;padding: 6px 0.5em 0px 0.5em; margin-top: 4px; margin-left: 2px;margin-right: 0px;margin-bottom: 0px; " + getLocationModified(currGUI, 0, 0) + "\" id=\"tabdiv_" + currGUI.Name + "\"></div>");
            // Unlike the other containers this DIV's ID is the bare control name.
            sb.AppendLine("<DIV STYLE=\"" + getPosition(currGUI) + "\"" + " ID=\"" + currGUI.Name + "\" >");
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes javascript for the tabcontrol
        private static void generateTabPageJS(ozGUIForm childGUI, string parent, StringBuilder sb, StringBuilder configErrorString)
        {
            // Defines three globals suffixed with the parent name: the panel-name array, the
            // currently selected link and a counter for access keys. showPanel resets the previous
            // link to tabinactive, styles the clicked one as tabactive, shows only the panel whose
            // id equals name, and returns false so the href="#" link does not navigate. The name
            // is pasted into identifiers unchanged.
            sb.Append("<script language=\"JavaScript\" type=\"text/javascript\">\r\n" +
                    "var panels_" + parent + " = new Array();\r\n" +
                    "var selectedTab_" + parent + " = null;\r\n" +
                    "var tabPageNum_" + parent + " = 0;\r\n" +
                    "function showPanel_" + parent + "(tab, name) {\r\n" +
                    "  if (selectedTab_" + parent + ") {\r\n" +
                    "     selectedTab_" + parent + ".style.paddingTop = '0px';\r\n" +
                    "     selectedTab_" + parent + ".className = 'tabinactive';\r\n" +
                    "  }\r\n" +
                    "  selectedTab_" + parent + " = tab;\r\n" +
                    "  selectedTab_" + parent + ".style.paddingTop = \"4px\";\r\n" +
                    "  selectedTab_" + parent + ".className = 'tabactive';\r\n" +
                    "\r\n" +
                    "  if (document.getElementById(\"Errors_link\")!=null)document.getElementById(\"Errors_link\").style.color='red';\r\n" +
                    "  for(i = 0; i < panels_" + parent + ".length; i++) {\r\n" +
                    "      document.getElementById(panels_" + parent + "[i]).style.display = (name == panels_" + parent + "[i]) ? \"block\":\"none\";\r\n" +
                    "  }\r\n" +
                    "  return false;\r\n" +
                    "}\r\n" +
                    "</script>\r\n");
        }
        //returns the rgb color string for the given color
        private static string toRGBColor(Color color)
        {
            // With zero adjustment getColorModified returns the exact channel values straight
            // away.
            return getColorModified(color, 0, 0, 0);
        }
        //returns the rgb colo with the given colors
        private static string getColorModified(Color color, int mr, int mg, int mb)
        {
            // Unshifted colors take this early return; otherwise the shifted red channel is
            // clamped to 0..255, e.g. R=200 with mr=120 gives 320, written as "255".
            if (mb == 0 && mr == 0 && mg == 0) return "rgb(" + color.R + ", " + color.G + ", " + color.B + ")";
            string red = (color.R + mr < 0) ? "0" : ((color.R + mr) > 255) ? "255" : ((byte)(color.R + mr)).ToString();
            string green = (color.G + mg < 0) ? "0" : ((color.R + mg) > 255) ? "255" : ((byte)(color.G + mg)).ToString();
            string blue = (color.B + mb < 0) ? "0" : ((color.R + mb) > 255) ? "255" : ((byte)(color.B + mb)).ToString();
            return "rgb(" + red + ", " + green + ", " + blue + ")";
        }
        //returns rgb string darken by the given amount
        private static string darkenColor(Color color, int amount)
        {
            // A channel at or below the amount becomes "0", e.g. G=50 with amount 80 gives "0",
            // and G=200 gives "120".
            string red = (color.R > amount) ? ((byte)(color.R - amount)).ToString() : "0";
            string green = (color.G > amount) ? ((byte)(color.G - amount)).ToString() : "0";
            string blue = (color.B > amount) ? ((byte)(color.B - amount)).ToString() : "0";
            return "rgb(" + red + ", " + green + ", " + blue + ")";
        }
        //Writes html code for Tabpage
        private static void parseTabPage(ozGUIForm currGUI, string parent, StringBuilder sb, StringBuilder configErrorString)
        {
            // The inline script bumps the counter, pushes this page's name into the parent's panel
            // array, and appends a link by reading and rewriting the strip's innerHTML. The link
            // sits inside a single-quoted script string, so quotes in the font CSS are escaped,
            // the text goes through tabTextToScriptHTML, and "<\/a>" keeps a literal closing-tag
            // sequence out of the script block. The access key is the counter value, so pages get
            // 1, 2, 3 in order.
            sb.AppendLine("<script language=\"JavaScript\" type=\"text/javascript\">" +
                    "tabPageNum_" + parent + "++;" +
                    "panels_" + parent + "[panels_" + parent + ".length] = (\"" + currGUI.Name + "\");" +
                    "hrefs=document.getElementById('tabdiv_" + parent + "').innerHTML;" +
                    "document.getElementById('tabdiv_" + parent + "').innerHTML=hrefs+'" +
                    "<a href=\"#\" CLASS=\"tabinactive\" id=\"" + currGUI.Name + "_link\" accesskey='+tabPageNum_" + parent + ".toString()+' " +
                    "onclick=\"return showPanel_" + parent + "(this,\\'" + currGUI.Name + "\\');\" " +
                        "STYLE=\"border-collapse: collapse; " +
                            "border-style: outset outset none outset;" +
                            "border-width: 2px 2px 0px 2px; " +
                            "padding: 0px 0.5em 0px 0.5em;" +
                            "text-align: center; " +
                            "vertical-align: bottom;" +
                            "" + getFont(currGUI).Replace("'", "\\'") + "\">" + tabTextToScriptHTML(currGUI.tr(currGUI.Text)) + "<\\/a>';" +
                    "</script>" +
                    "<DIV CLASS=\"form\" style=\"display: none;position:absolute;top: " + getFontSizeMultiply(2, currGUI) + ";left:5px;" + getSize(currGUI) + "border: solid 1px black; padding: 0px; margin: -1px 0px 0px 0px;overflow: hidden;\"" +
                    " ID=\"" + currGUI.Name + "\" >");
            // The page's DIV starts hidden with display none and is shown only by showPanel; its
            // top is twice the font size, leaving space for the tab strip.
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Encodes tab text for use as HTML inside a single-quoted javascript string
        private static string tabTextToScriptHTML(string text)
        {
            // HTML-encodes first and doubles backslashes before escaping quotes and line breaks,
            // so the backslashes added by later steps are not doubled again; e.g. "a\b" becomes
            // "a\\b" and a line break becomes the two characters \n.
            if (text == null) return "";
            return System.Net.WebUtility.HtmlEncode(text).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }
        //Writes html code for combobox
        private static void parseComboBox(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // The wrapper is shifted 4px up and left and the SELECT gets the same width and height
            // as the wrapper.
            sb.Append("<DIV CLASS=\"form\" STYLE=\"" + getLocationOffset(currGUI, -4, -4) + getSize(currGUI) + getFont(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "white-space:nowrap;\"" + " ID=\"divContainer_" + currGUI.Name + "\" >" +
            "<SELECT STYLE=\"" + getSize(currGUI) + getColor(currGUI) + getFont(currGUI) + "\" name=\"OZFORM_" + currGUI.Name + "\" ID=\"OZFORM_" + currGUI.Name + "\">");
            // Each option's value is the raw item text, HTML-encoded, while the visible text goes
            // through getItemString, so a blank item posts an empty value but shows "None".
            foreach (Object obj in currGUI.getOptionalPropComboBox.Items)
            {
                sb.Append("<OPTION VALUE=\"" + System.Net.WebUtility.HtmlEncode(obj.ToString()) + "\"" + getSelected(currGUI, obj) + ">" + System.Net.WebUtility.HtmlEncode(getItemString(obj)));
            }
            sb.AppendLine("</SELECT>");
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Returns the item value for the given Item
        private static string getItemString(Object item)
        {
            // Items that are empty or only whitespace are shown as "None", e.g. " " gives "None";
            // other items keep their untrimmed text.
            if (item.ToString().Trim().Length == 0) return "None";
            else return item.ToString();
        }
        //Writes html code for button
        private static void parseButton(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // Every button uses the shared name OZFORM_BUTTON, so a submission carries the
            // translated caption of the submit button that was clicked.
            sb.AppendLine("<DIV CLASS=\"form\" STYLE=\"" + getPosition(currGUI) + "" + getFont(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "white-space:nowrap;\"" + " ID=\"divContainer_" + currGUI.Name + "\" >" +
            "<INPUT type=" + getButtonType(currGUI) + " NAME=\"OZFORM_BUTTON\" STYLE=\"" + getSize(currGUI) + "\" ID=\"OZFORM_" + currGUI.Name + "\"" +
            " value=\"" + textToHTML(currGUI.tr, currGUI.Text) + "\" " + getTabIndex(currGUI) + ">");
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Returns button type submit, cancel for html
        private static string getButtonType(ozGUIForm currGUI)
        {
            // The name is compared case-insensitively: "bCancel" becomes a reset button that
            // clears the fields without posting, and every other name, including "bOK", gives a
            // submit button. The returned text includes its own quotes.
            if (currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "BOK")
            {
                return "\"SUBMIT\"";
            }
            else if (currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "BCANCEL")
            {
                return "\"RESET\"";
            }
            else
            {
                return "\"SUBMIT\"";
            }
        }
        //Writes html code for label
        private static void parseLabel(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            sb.AppendLine("<DIV CLASS=\"" + getLabelErrorClass(currGUI, configErrorString) + "\" STYLE=\"" + getPosition(currGUI) + getFont(currGUI) +
                "text-align:" + getAlign(currGUI.getOptionalPropLabel.TextAlign) +
                ";vertical-align:" + getValign(currGUI.getOptionalPropLabel.TextAlign) + ";" +
                getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) +
                "\"" + " ID=\"OZFORM_" + currGUI.Name + "\" >" + textToHTML(currGUI.tr, currGUI.Text, true));
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes html code for radiobutton
        private static void parseRadioButton(ozGUIForm currGUI, string parentName, StringBuilder sb, StringBuilder configErrorString)
        {
            // The posted value is passed through ozGUIForm.trdefault instead of the node's
            // translator, while the visible caption after the input uses currGUI.tr.
            sb.AppendLine("<DIV CLASS=\"form\" STYLE=\"" + getPosition(currGUI) + getFont(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "white-space:nowrap;\"" + " ID=\"divContainer_" + currGUI.Name + "\" >" +
                          "<INPUT type=\"RADIO\" NAME=\"" + getRadioButtonName(currGUI, parentName) + "\" value=\"" + textToHTML(new ozGUIForm.translatorFunction(ozGUIForm.trdefault), getRadioButtonValue(currGUI)) + "\"" + getChecked(currGUI) + " STYLE=\"text-align:" + getAlign(currGUI.getOptionalPropButtonBase.TextAlign) + ";\"" + " ID=\"" + getRadioButtonName(currGUI, parentName) + "\" " + getTabIndex(currGUI) + ">" + textToHTML(currGUI.tr, currGUI.Text));
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Returns the radiobutton value for html
        private static string getRadioButtonValue(ozGUIForm currGUI)
        {
            // Tag, when set, gives the submitted value; otherwise the caption text is used.
            if (currGUI.Tag == null) return currGUI.Text;
            return currGUI.Tag.ToString();
        }
        //Returns the radiobutton name for html
        private static string getRadioButtonName(ozGUIForm currGUI, string parentName)
        {
            // A name ending in _ON or _OFF is uppercased and its suffix dropped, e.g. "Mode_ON"
            // gives "OZFORM_MODE" and "Mode_OFF" the same, putting the pair in one group. Other
            // names are grouped under "OZFORM_" plus the parent name as given.
            if (currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).EndsWith("_ON"))
            {
                return ("OZFORM_" + currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Substring(0, currGUI.Name.Length - 3));
            }
            else if (currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).EndsWith("_OFF"))
            {
                return ("OZFORM_" + currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Substring(0, currGUI.Name.Length - 4));
            }
            else
            {
                return ("OZFORM_" + parentName);
            }
        }
        //Writes html code for checkbox
        private static void parseCheckBox(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // A hidden input with the same name and value "off" comes before the checkbox, so an
            // unchecked box still posts "off"; a checked box also posts its own value after it,
            // since form fields are sent in document order.
            sb.AppendLine("<DIV CLASS=\"form\" STYLE=\"" + getLocationOffset(currGUI, -7, -4) + getSize(currGUI) +
                getForeColor(currGUI) + getFont(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "white-space:nowrap;\"" +
            " ID=\"divContainer_" + currGUI.Name + "\" >" + "<INPUT type=\"HIDDEN\" ID=\"OZFORM_" + currGUI.Name + "\" NAME=\"OZFORM_" + currGUI.Name + "\" VALUE=\"off\">" +
            "<INPUT type=\"CHECKBOX\" STYLE=\"text-align:" + getAlign(currGUI.getOptionalPropButtonBase.TextAlign) +
            ";vertical-align:" + getValign(currGUI.getOptionalPropButtonBase.TextAlign) + ";\" ID=\"OZFORM_" + currGUI.Name + "\" NAME=\"OZFORM_" + currGUI.Name + "\"" + getChecked(currGUI) + " " + getTabIndex(currGUI) + ">" + textToHTML(currGUI.tr, currGUI.Text));
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes html code for textbox
        private static void parseTextBox(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // The wrapper is shifted 4px up and left; the inner field is given the same size as
            // the wrapper.
            sb.Append("<DIV STYLE=\"" + getLocationOffset(currGUI, -4, -4) + getSize(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "white-space:nowrap;\"" + " ID=\"divContainer_" + currGUI.Name + "\" >");
            if (currGUI.getOptionalPropTextBoxBase.Multiline)
            {
                // textToHTML turns line breaks into <BR>, which are turned back into newlines here
                // because TEXTAREA content is shown as literal text.
                sb.Append("<TEXTAREA STYLE=\"" + getSize(currGUI) + getColor(currGUI) + getFont(currGUI) + "\" ID=\"OZFORM_" + currGUI.Name + "\" NAME=\"OZFORM_" + currGUI.Name + "\" " + getTextBoxReadOnly(currGUI) + " " + getTabIndex(currGUI) + ">" + textToHTML(new ozGUIForm.translatorFunction(ozGUIForm.trdefault), currGUI.Text).Replace("<BR>", Environment.NewLine) + "</TEXTAREA>");
            }
            else
            {
                string type = "TEXT";
                // Names starting with "PASSW" in any letter case become password inputs, e.g.
                // "Password1" or "passwd".
                if (currGUI.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).StartsWith("PASSW"))
                {
                    type = "PASSWORD";
                }
                // The value goes through ozGUIForm.trdefault rather than the node's translator,
                // and is escaped by textToHTML so quotes cannot end the attribute.
                sb.Append("<INPUT type=\"" + type + "\" STYLE=\"" + getSize(currGUI) + getColor(currGUI) + getFont(currGUI) + "\" ID=\"OZFORM_" + currGUI.Name + "\" NAME=\"OZFORM_" + currGUI.Name + "\" value=\"" + textToHTML(new ozGUIForm.translatorFunction(ozGUIForm.trdefault), currGUI.Text) + "\" " + getTextBoxReadOnly(currGUI) + " " + getTabIndex(currGUI) + ">");
            }
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes html code for listbox
        private static void parseListBox(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // Same layout as the combo box but with a multiple SELECT, placed at the exact
            // location without the -4 offset.
            sb.Append("<DIV CLASS=\"form\" STYLE=\"" + getPosition(currGUI) + getFont(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "white-space:nowrap;\"" + " ID=\"divContainer_" + currGUI.Name + "\" >" +
            "<SELECT multiple STYLE=\"" + getSize(currGUI) + getColor(currGUI) + getFont(currGUI) + "\" name=\"OZFORM_" + currGUI.Name + "\" ID=\"OZFORM_" + currGUI.Name + "\">");
            // getSelected checks the list box's SelectedItems before the combo box selection, so
            // several options can be marked selected.
            foreach (Object obj in currGUI.getOptionalPropListBox.Items)
            {
                sb.Append("<OPTION VALUE=\"" + System.Net.WebUtility.HtmlEncode(obj.ToString()) + "\"" + getSelected(currGUI, obj) + ">" + System.Net.WebUtility.HtmlEncode(getItemString(obj)));
            }
            sb.AppendLine("</SELECT>");
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes html code for Controls which don't have specific types
        private static void parseControl(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // Unknown control types are shown as a positioned DIV holding only their translated
            // text.
            sb.AppendLine("<DIV CLASS=\"form\" STYLE=\"" + getPosition(currGUI) + getFont(currGUI) + getPadding("margin", currGUI.Margin) + getPadding("padding", currGUI.Padding) + "\"" + " ID=\"divContainer_" + currGUI.Name + "\" >" + textToHTML(currGUI.tr, currGUI.Text));
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Writes html code for Panel
        private static void parsePanel(ozGUIForm currGUI, StringBuilder sb, StringBuilder configErrorString)
        {
            // A panel is only a positioned container; it has no border, colors or text of its own.
            sb.AppendLine("<DIV STYLE=\"" + getPosition(currGUI) + "\"" + " ID=\"divContainer_" + currGUI.Name + "\" >");
            if (currGUI.childProp != null)
            {
                iterateChildGUI(currGUI, sb, configErrorString);
            }
            sb.AppendLine("</DIV>");
        }
        //Returns html code for readonly textbox
        private static string getTextBoxReadOnly(ozGUIForm currGUI)
        {
            // Includes a leading space so it can be placed right after another attribute.
            if (currGUI.getOptionalPropTextBoxBase.ReadOnly) return " READONLY";
            else return "";
        }
        //Returns true if the String Array contains the given string
        public static bool contains(string[] paramValue, string value)
        {
            // Scans from the last element down and stops at the first match using ordinal string
            // equality; an empty array gives false and a null array throws NullReferenceException.
            bool contains = false;
            for (int i = paramValue.Length - 1; i > -1 && !contains; i--)
            {
                if (paramValue[i] == value)
                {
                    contains = true;
                }
            }
            return contains;
        }
        //Returns "SELECTED" if the object in included in the select
        private static string getSelected(ozGUIForm currGUI, Object obj)
        {
            // The list box branch wins whenever its SelectedItems is non-null and matches exactly;
            // items are cast to string there, so a non-string item throws InvalidCastException.
            if (currGUI.getOptionalPropListBox != null && currGUI.getOptionalPropListBox.SelectedItems != null)
            {
                // Multiple select
                if (contains(currGUI.getOptionalPropListBox.SelectedItems, (string)obj))
                {
                    return " SELECTED";
                }
                else
                {
                    return "";
                }
            }
            else if (currGUI.getOptionalPropComboBox != null && currGUI.getOptionalPropComboBox.SelectedItem != null)
            {
                // Single select
                if (currGUI.getOptionalPropComboBox.SelectedItem.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture) == obj.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                {
                    return " SELECTED";
                }
                else
                {
                    return "";
                }
            }
            else return "";
        }
        //Returns "CHECKED" if the object is checked
        private static string getChecked(ozGUIForm currGUI)
        {
            // Leading space lets the result be appended straight after the previous attribute.
            if (currGUI.getOptionalPropChecked.Checked)
            {
                return " CHECKED";
            }
            else
            {
                return "";
            }
        }
        //Returns the forecolor and backcolor css definiton for html
        private static string getColor(ozGUIForm currGUI)
        {
            return getForeColor(currGUI) + getBackColor(currGUI);
        }
        //Returns the colro and backcolor css definiton for html in case of configuration error it modify the color
        private static string getColorOrErrorColor(ozGUIForm currGUI, StringBuilder configErrorString)
        {
            // A code of -1 or a hidden-errors marker keeps the normal colors; 2000 and above
            // shifts the fore color's red up by 120; anything else uses plain red.
            if (currGUI.ConfigErrorCode == -1 || configErrorString.ToString().StartsWith("!displayErrors"))
            {
                return getForeColor(currGUI) + getBackColor(currGUI);
            }
            else if (currGUI.ConfigErrorCode >= 2000)
            {
                return "color:" + getColorModified(currGUI.ForeColor, 120, 0, 0) + ";" + getBackColor(currGUI);
            }
            else
            {
                return "color:red;" + getBackColor(currGUI);
            }
        }
        //Returns the css class label or label_warn/error according to the configuration for the label
        private static string getLabelErrorClass(ozGUIForm currGUI, StringBuilder configErrorString)
        {
            // Same thresholds as getColorOrErrorColor: -1 gives "label", 2500 gives "label_warn",
            // 1000 gives "label_error", and the marker forces "label".
            if (currGUI.ConfigErrorCode == -1 || configErrorString.ToString().StartsWith("!displayErrors"))
            {
                return "label";
            }
            else if (currGUI.ConfigErrorCode >= 2000)
            {
                return "label_warn";
            }
            else
            {
                return "label_error";
            }
        }
        //Converts the forecolor of the given GUI form to HTML RGB format
        private static string getForeColor(ozGUIForm currGUI)
        {
            // ColorTranslator.ToHtml gives a color name for named colors and "#RRGGBB" for the
            // rest.
            return "color:" + System.Drawing.ColorTranslator.ToHtml(currGUI.ForeColor) + ";";
        }
        //Converts the backcolor of the given GUI form to HTML RGB format
        private static string getBackColor(ozGUIForm currGUI)
        {
            return "background-color:" + System.Drawing.ColorTranslator.ToHtml(currGUI.BackColor) + ";";
        }
        //Returns the GUIForm's absolute position for HTML css
        private static string getPosition(ozGUIForm currGUI)
        {
            return getLocation(currGUI) + getSize(currGUI);
        }
        //Returns the GUIForm's absolute position for HTML css
        private static string getLocation(ozGUIForm currGUI)
        {
            return getLocationOffset(currGUI, 0, 0);
        }
        //Returns the GUIForm's absolute position for HTML css with ofset given
        private static string getLocationOffset(ozGUIForm currGUI, int offsetx, int offsety)
        {
            // Offsets are added to the stored location, e.g. Location (20,30) with offsets -4,-4
            // gives "top:26px;left:16px;".
            return "position:absolute;top:" + (currGUI.Location.Y + offsety).ToString() + "px;left:" + (currGUI.Location.X + offsetx).ToString() + "px;";
        }
        //Returns the GUIForm width
        private static string getWidth(ozGUIForm currGUI)
        {
            return "width:" + currGUI.Size.Width.ToString() + "px;";
        }
        //Returns the GUIForm height
        private static string getHeight(ozGUIForm currGUI)
        {
            return "height: " + currGUI.Size.Height.ToString() + "px;";
        }
        //Returns the GUIForm width and height
        private static string getSize(ozGUIForm currGUI)
        {
            return getWidth(currGUI) + getHeight(currGUI);
        }
        //Returns the GUIForm width and height modified with the following amount
        private static string getSizeModified(ozGUIForm currGUI, int top, int left)
        {
            // Width shrinks by twice left and height by top, e.g. 200x100 with top 7 and left 0
            // gives "width:200px;height:93px;".
            return "width:" + (currGUI.Size.Width - 2 * left).ToString() + "px;height:" + (currGUI.Size.Height - top).ToString() + "px;";
        }
        //Returns the GUIForm location modified with the following amount
        private static string getLocationModified(ozGUIForm currGUI, int top, int left)
        {
            // Mirrors getSizeModified for position: top moves up by top and left moves by twice
            // left, so (0,0) leaves the location unchanged.
            return "position:absolute;top:" + (currGUI.Location.Y - top).ToString() + "px;left:" + (currGUI.Location.X - 2 * left).ToString() + "px;";
        }
        //Returns the GUIForm font inline css code
        private static string getFont(ozGUIForm currGUI)
        {
            // An empty HTMLFontStyle means not yet computed; once stored, later changes to Font
            // are not reflected for that node.
            if (currGUI.HTMLFontStyle == "")
            {
                currGUI.HTMLFontStyle = getFontWOWeight(currGUI) + getFontWeight(currGUI.Font);
            }
            return currGUI.HTMLFontStyle;
        }
        //Returns the GUIForm font inline css code without the font weight
        private static string getFontWOWeight(ozGUIForm form)
        {
            // The family name is wrapped in single quotes, which is why parseTabPage escapes
            // quotes before putting this CSS in a script string.
            return "font-family:'" + form.Font.FontFamily.Name + "';" + getFontSize(form) + getFontStyle(form.Font) + getTextDecoration(form.Font);
        }
        //Returns the multiplied font size as css string in the font's unit, falling back to points
        private static string getFontSizeMultiply(double multiply, ozGUIForm GUIForm)
        {
            // Results are cached per multiplier on the node; an empty entry is added first and
            // then overwritten by the switch below.
            if (!GUIForm.HTMLFontStyleMultiplied.ContainsKey(multiply))
            {
                GUIForm.HTMLFontStyleMultiplied.Add(multiply, "");

                System.Drawing.Font font = GUIForm.Font;
                switch (font.Unit)
                {
                    case GraphicsUnit.Display:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = "";
                        break;
                    case GraphicsUnit.Document:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = "";
                        break;
                    case GraphicsUnit.Inch:
                        // Invariant culture keeps a dot as the decimal mark, e.g. a 8.25pt font
                        // times 2 gives "16.5pt" whatever the machine culture.
                        GUIForm.HTMLFontStyleMultiplied[multiply] = (multiply * font.Size).ToString(System.Globalization.CultureInfo.InvariantCulture) + "in";
                        break;
                    case GraphicsUnit.Millimeter:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = (multiply * font.Size).ToString(System.Globalization.CultureInfo.InvariantCulture) + "mm";
                        break;
                    case GraphicsUnit.Pixel:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = (multiply * font.Size).ToString(System.Globalization.CultureInfo.InvariantCulture) + "px";
                        break;
                    case GraphicsUnit.Point:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = (multiply * font.Size).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
                        break;
                    case GraphicsUnit.World:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = "";
                        break;
                    default:
                        GUIForm.HTMLFontStyleMultiplied[multiply] = "";
                        break;
                }
                // Display, Document, World and any other unit leave the entry empty and fall back
                // to SizeInPoints in pt.
                if (GUIForm.HTMLFontStyleMultiplied[multiply] == "")
                {
                    GUIForm.HTMLFontStyleMultiplied[multiply] = (multiply * font.SizeInPoints).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
                }
            }
            return GUIForm.HTMLFontStyleMultiplied[multiply];
        }
        //Returns the GUIForm font size inline css code
        private static string getFontSize(ozGUIForm form)
        {
            // Uses multiplier 1, so this shares the cached entry for key 1 with other font-size
            // requests.
            return "font-size:" + getFontSizeMultiply(1, form) + ";";
        }
        //Returns the GUIForm padding inline css code
        private static string getPadding(string prefix, System.Windows.Forms.Padding padding)
        {
            // Values are written as bare numbers, e.g. prefix "margin" with Padding(3) gives
            // "margin-top:3;margin-left:3;margin-right:3;margin-bottom:3;".
            return prefix + "-top:" + padding.Top + ";" + prefix + "-left:" + padding.Left + ";" + prefix + "-right:" + padding.Right + ";" + prefix + "-bottom:" + padding.Bottom + ";";
        }
        //Returns the GUIForm font style underlined underline or none
        public static string getTextDecoration(System.Drawing.Font font)
        {
            if (font.Underline) return "text-decoration: underline;";
            else return "text-decoration: none;";
        }
        //Returns the GUIForm font style italic
        public static string getFontStyle(System.Drawing.Font font)
        {
            if (font.Italic) return "font-style: italic;";
            else return "font-style: normal;";
        }
        //Returns the GUIForm font weight bold
        public static string getFontWeight(System.Drawing.Font font)
        {
            if (font.Bold) return "font-weight: bold;";
            else return "font-weight: normal;";
        }
        //Returns the GUIForm content align which can be left center or right
        public static string getAlign(System.Drawing.ContentAlignment ca)
        {
            // Maps the horizontal part of a ContentAlignment; a value outside the nine named ones
            // gives an empty string.
            if (ca == System.Drawing.ContentAlignment.BottomLeft ||
                 ca == System.Drawing.ContentAlignment.MiddleLeft ||
                 ca == System.Drawing.ContentAlignment.TopLeft) return "left";
            if (ca == System.Drawing.ContentAlignment.BottomCenter ||
                 ca == System.Drawing.ContentAlignment.MiddleCenter ||
                 ca == System.Drawing.ContentAlignment.TopCenter) return "center";
            if (ca == System.Drawing.ContentAlignment.BottomRight ||
                 ca == System.Drawing.ContentAlignment.MiddleRight ||
                 ca == System.Drawing.ContentAlignment.TopRight) return "right";
            return "";
        }
        //Returns the HTML string for vertical align top middle or bottom
        public static string getValign(System.Drawing.ContentAlignment ca)
        {
            // Maps the vertical part the same way, with "" for any unmatched value.
            if (ca == System.Drawing.ContentAlignment.TopLeft ||
                 ca == System.Drawing.ContentAlignment.TopCenter ||
                 ca == System.Drawing.ContentAlignment.TopRight) return "top";
            if (ca == System.Drawing.ContentAlignment.MiddleLeft ||
                 ca == System.Drawing.ContentAlignment.MiddleCenter ||
                 ca == System.Drawing.ContentAlignment.MiddleRight) return "middle";
            if (ca == System.Drawing.ContentAlignment.BottomLeft ||
                 ca == System.Drawing.ContentAlignment.BottomCenter ||
                 ca == System.Drawing.ContentAlignment.BottomRight) return "bottom";
            return "";
        }
        //Retruns the GUI form tab index for html
        public static string getTabIndex(ozGUIForm currGUI)
        {
            // No leading space is added here; callers put spaces around it themselves.
            return "TABINDEX=" + currGUI.TabIndex.ToString();
        }

        /// <summary>
        /// Identity translator used when text should not be translated.
        /// </summary>
        public static string trnone(string text)
        {
            return text;
        }
        public static string textToHTML(string text)
        {
            // Runs the text through trnone, so it is only escaped, with no link parsing.
            return textToHTML(new ozGUIForm.translatorFunction(trnone), text);
        }
        //Translate and parse and replace the enters and hypelinks in the text
        public static string textToHTML(ozGUIForm.translatorFunction tr, string text)
        {
            return textToHTML(tr, text, false);
        }
        //Translate and parse and replace the enters and hypelinks in the text with URL parsing
        public static string textToHTML(ozGUIForm.translatorFunction tr, string text, bool parseURL)
        {
            // A null translator leaves the text untranslated rather than throwing.
            if (tr != null) text = tr(text);
            if (parseURL)
                text = System.Text.RegularExpressions.Regex.Replace(text,
                            "(http://[^ \n\r]*)",
                            @"__nyito__a href='$1'__zaro__$1" +
                            @"__nyito__/a__zaro__");
            // Escapes ampersand first so the entities added later are not escaped again; link
            // markers are turned into real tags last, so the anchor survives escaping. Example:
            // "a<b" becomes "a&lt;b", while "__nyito__/a__zaro__" becomes "</a>".
            return text.Replace("&", "&amp;").Replace("  ", "&nbsp;&nbsp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;").Replace(Environment.NewLine, "<BR>").Replace("__nyito__", "<").Replace("__zaro__", ">");
        }

    }
}
