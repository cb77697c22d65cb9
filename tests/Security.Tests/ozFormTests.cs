/*
 * Builds a small Windows Forms config form and checks how ozGUIForm handles it. The form has a tab
 * page with a labelled text box, a check box and a radio group, plus OK and Cancel buttons. The
 * checks cover turning the form into HTML, filling it from validated settings or from posted
 * parameters, and saving and reloading values and layout through temporary files. Settings are an
 * ozHashtable keyed by the upper-case control name, while the HTML and posted fields use the
 * control name with an OZFORM_ prefix.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using OzCommon;
using ozForm;
using Xunit;

public class ozFormTests
{
	/// <summary>
	/// The out parameters hand the controls back so tests can read their state after ozGUIForm has
	/// filled them.
	/// </summary>
	static Form MakeForm(out TextBox url, out CheckBox proxy, out RadioButton slow)
	{
		var form = new Form { Name = "Test_ConfigForm" };
		var tabs = new TabControl { Name = "tabs", Size = new System.Drawing.Size(400, 300) };
		var page = new TabPage { Name = "tabGeneral", Text = "General" };
		url = new TextBox { Name = "TargetUrl", Text = "" };
		proxy = new CheckBox { Name = "UseProxy" };
		var group = new GroupBox { Name = "grpMode" };
		// Fast starts checked, so Slow being checked later proves a value was applied.
		var fast = new RadioButton { Name = "rbFast", Text = "Fast", Checked = true };
		slow = new RadioButton { Name = "rbSlow", Text = "Slow" };
		group.Controls.AddRange(new Control[] { fast, slow });
		// The label's name is the text box name plus _LABEL, which ties the label to that field.
		page.Controls.AddRange(new Control[] { new Label { Name = "TargetUrl_LABEL", Text = "Target URL" }, url, proxy, group });
		tabs.TabPages.Add(page);
		form.Controls.AddRange(new Control[] { tabs, new Button { Name = "bOk", Text = "OK" }, new Button { Name = "bCancel", Text = "Cancel" } });
		return form;
	}

	[Fact]
	public void FormBecomesHtmlWithValuesLabelsAndErrors()
	{
		using (var form = MakeForm(out TextBox url, out CheckBox proxy, out RadioButton slow))
		{
			var settings = new ozHashtable { { "TARGETURL", "ftp://127.0.0.1/x" }, { "USEPROXY", "on" } };
			var err = new StringBuilder();
			// An ftp URL under a URL check with an http default. The asserts expect the text box
			// to get the default while the HTML keeps the rejected value with error marking.
			OzValueValidator.CheckValue(null, "TargetUrl", settings, null, "http://127.0.0.1/send", false, true, false, OzValueValidator.ValueCheckUrl, false, err);
			OzValueValidator.CheckValueOnOffOff(null, "UseProxy", settings, err);
			// The group accepts only Fast or Slow, with Slow as the default.
			OzValueValidator.CheckValue(null, "grpMode", settings, new ArrayList { "Fast", "Slow" }, "Slow", true, false, false, OzValueValidator.ValueCheckGeneral, false, err);

			var gui = new ozGUIForm();
			gui.CreateFrom(form);
			gui.updateValues(settings);
			string html = gui.ToHTML(true);

			Assert.Equal("http://127.0.0.1/send", url.Text);
			Assert.True(proxy.Checked);
			Assert.True(slow.Checked);
			Assert.Contains("NAME=\"OZFORM_TargetUrl\"", html);
			Assert.Contains("http://127.0.0.1/send", html);
			Assert.Contains("Target URL", html);
			Assert.Contains("label_error", html);
			Assert.Contains("ERROR_TEXT", html);
			Assert.Contains("ftp://127.0.0.1/x", html);
			Assert.Contains("type=\"RESET\"", html, System.StringComparison.OrdinalIgnoreCase);
		}
	}

	[Fact]
	public void PostedValuesAndSavedFormsGoBackIntoControls()
	{
		using (var form = MakeForm(out TextBox url, out CheckBox proxy, out RadioButton slow))
		{
			var gui = new ozGUIForm();
			gui.CreateFrom(form);
			var posted = new ozHashtable();
			posted.FromUnparsedParams("OZFORM_TARGETURL=http%3A%2F%2F127.0.0.1%3A81%2F&OZFORM_USEPROXY=on&OZFORM_GRPMODE=Slow");
			gui.updateValues(posted, true);
			Assert.Equal("http://127.0.0.1:81/", url.Text);
			Assert.True(proxy.Checked);
			Assert.True(slow.Checked);

			// GetTempFileName creates the file; the finally block removes it whether or not the
			// asserts pass.
			string file = Path.GetTempFileName();
			try
			{
				Assert.True(gui.saveForm(file, out string error), error);
				// A freshly built form starts with default values, so anything it shows after
				// loadForm came from the file.
				using (var again = MakeForm(out TextBox url2, out CheckBox proxy2, out RadioButton slow2))
				{
					var gui2 = new ozGUIForm();
					gui2.CreateFrom(again);
					Assert.True(gui2.loadForm(file, out error), error);
					Assert.Equal("http://127.0.0.1:81/", url2.Text);
					Assert.True(proxy2.Checked);
					Assert.True(slow2.Checked);
				}
			}
			finally { File.Delete(file); }
		}
	}

	[Fact]
	public void LayoutKeepsColoursAfterReload()
	{
		using (var form = MakeForm(out TextBox url, out CheckBox proxy, out RadioButton slow))
		{
			// Colour 0x12, 0x34, 0x56 must come back from the saved layout as "#123456", and no
			// style may be left with an empty colour.
			url.ForeColor = System.Drawing.Color.FromArgb(0x12, 0x34, 0x56);
			var gui = new ozGUIForm();
			gui.CreateFrom(form);
			string file = Path.GetTempFileName();
			try
			{
				Assert.True(ozGUIForm.saveLayout(file, gui, out string error), error);
				Assert.True(ozGUIForm.loadLayout(file, out ozGUIForm loaded, out error), error);
				string html = loaded.ToHTML(false);
				Assert.Contains("#123456", html);
				Assert.DoesNotContain("color:;", html);
				// A missing file returns false together with a message, not an exception.
				Assert.False(ozGUIForm.loadLayout(file + ".missing", out loaded, out error));
				Assert.StartsWith("Cannot load layout from", error);
			}
			finally { File.Delete(file); }
		}
	}
}
