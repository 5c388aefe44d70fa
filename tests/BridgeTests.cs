/*
 * Tests the bridge from both sides: host-side calls go to the bridge directly, and sheet-side
 * calls go through the same bridge seen as the sheet's session. Each test gets a new instance,
 * whose constructor resets Host, registers one document, puts the window and the page in unmanaged
 * memory, and creates a new sheet bound to the bridge. Assertions check the resulting state in the
 * sheet, in the documents and in Host's recorded dialogs and counters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ATL;
using customPropsManaged;
using Mono.Data.Sqlite;
using Xunit;

// The stand-ins keep state in statics: the tests share one class, which xunit runs in sequence.
public unsafe class BridgeTests
{
    /// <summary>
    /// The window lives in unmanaged memory, so its address stays fixed while the bridge holds it,
    /// and tests can hide or destroy it through the pointer.
    /// </summary>
    private readonly HWND__* window = (HWND__*)Marshal.AllocHGlobal(sizeof(HWND__));
    private readonly Doc doc = new Doc { Name = "Part1" }, other = new Doc { Name = "Part2" };
    private readonly swCPropsInterface bridge;
    private readonly wpfCustomPropsSheet sheet;
    private readonly ISwSession session;

    public BridgeTests()
    {
        Host.Reset();
        Host.Docs.Add(doc);
        *window = new HWND__();
        // Four bytes matches the declared size of the page struct.
        bridge = new swCPropsInterface((wfxCPropsInterface*)Marshal.AllocHGlobal(4), window);
        sheet = customPropsSheetCreator.createSheet(bridge);
        // sheet.Session holds the bridge passed to createSheet, so session and bridge are the same
        // object.
        session = sheet.Session;
    }

    /// <summary>
    /// Reinterprets a heap-allocated WideCharBuffer as a NativeString, relying on the two sharing
    /// one layout.
    /// </summary>
    private static NativeString* native(string text)
    {
        WideCharBuffer* buffer = (WideCharBuffer*)Marshal.AllocHGlobal(sizeof(WideCharBuffer));
        *buffer = new WideCharBuffer(text);
        return (NativeString*)buffer;
    }

    private void loaded(string layout, int context) => Assert.Equal((layout, context), (sheet.Layout, sheet.Context));

    [Fact]
    public void LoadsEachTemplate()
    {
        // Each template kind is expected to set its own context: part 1, assembly 2, drawing 3,
        // weldment 4, new 5.
        bridge.loadPartTemplate(native("part"));
        loaded("part", 1);
        bridge.loadAssyTemplate(native("assy"));
        loaded("assy", 2);
        bridge.loadDrawTemplate(native("draw"));
        loaded("draw", 3);
        bridge.loadWeldmentTemplate(native("weld"));
        loaded("weld", 4);
        bridge.loadNewTemplate(native("new"));
        loaded("new", 5);
        // Multi mode takes its context from the doctype argument, here 2.
        bridge.loadMultiMode(2, native("multi"));
        loaded("multi", 2);
        // The null template clears the layout and resets the context to 0.
        bridge.loadNullTemplate();
        loaded(null, 0);
    }

    [Fact]
    public void TellsTheSheetsState()
    {
        bridge.loadMultiMode(3, native("multi"));
        Assert.Equal((3, true), (bridge.getActiveContext(), bridge.isMultiMode()));
    }

    [Fact]
    public void WithNoSheetNothingIsRead()
    {
        // With the sheet closed, calls must not fail: the null template is never dereferenced, and
        // reads fall back to 0 and false.
        customPropsSheetCreator.closeSheet();
        bridge.loadPartTemplate(null);
        Assert.Equal((0, false, false), (bridge.getActiveContext(), bridge.isMultiMode(), bridge.processDimSelected("D1")));
    }

    [Fact]
    public void ShowsAMessageWithTheButtonForAnyNonzero()
    {
        // Any nonzero number, here -1, is expected to show the button.
        bridge.showCustomPropsSheetMsg(native("Saved"), -1);
        Assert.Equal(("Saved", true), (sheet.Message, sheet.ShowButton));
        bridge.showCustomPropsSheetMsg(native("Saved"), 0);
        Assert.False(sheet.ShowButton);
    }

    [Fact]
    public void ForwardsToAVisiblePageAndFocusesIt()
    {
        bridge.enableMorePropsBtn(true);
        bridge.refreshCultureInfo();
        // Focusing through the session is expected to hand the window pointer to SetFocus.
        session.setFocusOnHostedWnd();
        Assert.Equal((1, true), (bridge.isPageVisible(), sheet.MorePropsEnabled));
        Assert.NotNull(sheet.Culture);
        Assert.True(Module1.Focused == window);
    }

    [Fact]
    public void DropsCallsWhileThePageIsHiddenOrGone()
    {
        // A hidden page should drop forwarded calls, so MorePropsEnabled and Culture keep the
        // values of the fresh sheet.
        window->Hidden = true;
        bridge.enableMorePropsBtn(true);
        bridge.refreshCultureInfo();
        Assert.Equal((0, false, null), (bridge.isPageVisible(), sheet.MorePropsEnabled, sheet.Culture));
        *window = new HWND__ { Destroyed = true };
        Assert.Equal(0, bridge.isPageVisible());
        // A destroyed window and a null window both read as not visible.
        Assert.Equal(0, new swCPropsInterface(null, null).isPageVisible());
    }

    [Fact]
    public void FillsOnlyAFocusedFieldWithASelectedDimension()
    {
        doc.Dims["D1@Sketch1"] = "25";
        session.wantDimSelNotification(true);
        // Typing gives the new field the focus, which processDimSelected needs.
        sheet.type("Length", "");
        Assert.True(bridge.processDimSelected("D1@Sketch1"));
        bridge.setTextBoxWithFocusToNull();
        // With no focused field the call returns false, and the field keeps the first dimension's
        // name, not its value "25".
        Assert.False(bridge.processDimSelected("D2@Sketch1"));
        Assert.Equal(("D1@Sketch1", "25", true), (sheet.Fields[0].Text, session.getResolvedDimValue("D1@Sketch1", true), Host.SendDimSel));
    }

    [Fact]
    public void SavesTheFieldsToTheModelAndReloadsThem()
    {
        sheet.type("Description", "Bracket");
        // The sheet sends all-false applyTo flags, so the value lands in the document dictionary,
        // not the configuration one.
        bridge.saveDataToModel(true);
        Assert.Equal("Bracket", doc.Props["Description"]);
        doc.Props["Description"] = "Plate";
        // Reloading overwrites the field's text with the document's current value.
        bridge.reloadSWPropsFromModel();
        Assert.Equal("Plate", sheet.Fields[0].Text);
    }

    [Fact]
    public void ReadsTheUnresolvedAndResolvedValue()
    {
        doc.Props["Weight"] = "D1@Sketch1";
        doc.Dims["D1@Sketch1"] = "25";
        doc.ConfigProps["Weight"] = "3";
        string unresolved = null, resolved = null;
        Assert.True(session.getSWProperty("Weight", false, 0, ref unresolved, ref resolved));
        Assert.Equal(("D1@Sketch1", "25"), (unresolved, resolved));
        // true selects ConfigProps, so the linked value is "3" instead of the dimension-resolved
        // "25".
        Assert.Equal("3", session.getSWLinkedPropertyVal("Weight", true, ref unresolved));
        // An absent property returns false.
        Assert.False(session.getSWProperty("Cost", false, 0, ref unresolved, ref resolved));
    }

    [Fact]
    public void ReadsEverySelectedDocumentAndWhetherAllAgree()
    {
        Host.MultiMode = true;
        Host.Docs.Add(other);
        doc.Props["Weight"] = "D1@Sketch1";
        doc.Dims["D1@Sketch1"] = other.Props["Weight"] = "25";
        List<string> vals = new List<string>(), unresolved = new List<string>();
        bool same = false;
        // The first document resolves "D1@Sketch1" to "25" and the second holds "25" directly, so
        // the resolved values agree while the unresolved ones differ.
        session.getSWLinkedProperties("Weight", false, vals, unresolved, ref same);
        Assert.Equal(new[] { "25", "25", "D1@Sketch1", "25" }, vals.Concat(unresolved));
        Assert.True(same);
        other.Props["Weight"] = "30";
        // A new list keeps the earlier "25" entries out of the comparison, which is then "25"
        // against "30".
        session.getSWProperties("Weight", false, 0, new List<string>(), ref same);
        Assert.False(same);
    }

    [Fact]
    public void WritesToTheConfigurationOrDocumentOfOneOrEverySelectedDocument()
    {
        Host.MultiMode = true;
        Host.Docs.Add(other);
        // Even in multi mode, the single-document write touches only the first document: A goes to
        // ConfigProps and B to Props, so both Props dictionaries hold one entry in total.
        session.setSWProperties(new[] { "A", "B" }, new[] { "1", "2" }, new int[2], new[] { true, false });
        Assert.Equal(("1", "2", 1), (doc.ConfigProps["A"], doc.Props["B"], doc.Props.Count + other.Props.Count));
        session.setSWPropertiesMultiMode(new[] { "C" }, new[] { "3" }, new int[1], new[] { false });
        Assert.Equal(("3", "3"), (doc.Props["C"], other.Props["C"]));
        // false marks only the first document; true then reaches the second as well.
        session.setDocModified(false);
        Assert.Equal((true, false), (doc.Modified, other.Modified));
        session.setDocModified(true);
        Assert.True(other.Modified);
    }

    [Fact]
    public void LooksUpNamesTranslationsAndTheDatabase()
    {
        string db = Path.GetTempFileName();
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + db))
        {
            connection.Open();
            // Parameters supply the inserted names, and the query's ORDER BY fixes the expected
            // order.
            SqliteCommand command = new SqliteCommand("CREATE TABLE m(name); INSERT INTO m VALUES (@a), (@b)", connection);
            command.Parameters.AddWithValue("@a", "Steel");
            command.Parameters.AddWithValue("@b", "Brass");
            command.ExecuteNonQuery();
        }
        List<string> items = new List<string>();
        // Query rows are appended first and document names after, giving Brass, Steel, Part1.
        session.getMSAccessDBStrings(db, "SELECT name FROM m ORDER BY name", items);
        session.getAllDocNames(items);
        Host.Translations["Weight"] = "Gewicht";
        Assert.Equal(new[] { "Brass", "Steel", "Part1" }, items);
        Assert.Equal(("Gewicht", "Cost"), (session.getTranslatedString("Weight"), session.getTranslatedString("Cost")));
        Assert.Equal(Environment.Is64BitProcess, session.isX64BitProcess());
    }

    [Fact]
    public void AsksTheHostForDialogsAndThePage()
    {
        // With Answer set, each dialog returns true, and Host.Shown keeps them in call order.
        Host.Answer = true;
        bool shown = false;
        session.showFilePropsDlg();
        session.showMaterialPopup(10, 20);
        session.showPaneBuilderApp();
        session.showTemplateOptionsDilaog("t");
        Assert.True(session.showLWSetToResolvedDlg(ref shown) && shown && session.shouldSaveChanges());
        Assert.Equal(new[] { "file properties", "material at 10, 20", "pane builder", "template options t",
            "set linked values to resolved", "save changes" }, Host.Shown);
        session.saveTemplateNameInDoc("t");
        session.refreshPage();
        // Only the session's refresh is expected to count; the host-side refresh on a bridge with
        // a null page adds nothing.
        new swCPropsInterface(null, window).refreshPage();
        Assert.Equal(("t", 1), (doc.Template, Host.Refreshes));
    }

    [Fact]
    public void ClearsThePageAndCollectsGarbage()
    {
        sheet.type("A", "1");
        // The collection count of the oldest generation is expected to rise after garbageCollect.
        int collections = GC.CollectionCount(GC.MaxGeneration);
        bridge.clearPage();
        bridge.garbageCollect();
        Assert.Empty(sheet.Fields);
        Assert.True(GC.CollectionCount(GC.MaxGeneration) > collections);
    }

    [Fact]
    public void AssignedNativeStringOutlivesItsSource()
    {
        NativeString* source = native("abc"), copy = native("");
        // Assign must copy the characters rather than share the pointer, so changing and releasing
        // the source still leaves "abc" in the copy.
        NativeString.Assign(copy, source);
        ((WideCharBuffer*)source)->Chars[0] = 'x';
        NativeString.Release(source);
        Assert.Equal("abc", new string(Module1.eq((WideCharBuffer*)copy)));
    }
}
