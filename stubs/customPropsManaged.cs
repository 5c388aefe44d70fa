// Stand-in for the host's WPF property sheet: it keeps what it was last told to show and the fields
// a user filled in, and saves and reloads them through its session.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace customPropsManaged
{
public interface ISwSession
{
    bool getSWProperty(string strProp, bool bFromActiveConfig, int valueType, ref string unresolvedValOut, ref string resolvedValOut);
    string getSWLinkedPropertyVal(string strProp, bool bFromActiveConfig, ref string unresolvedValOut);
    void getSWLinkedProperties(string propName, bool bFromActiveConfig, List<string> propVals, List<string> propUnresolvedVals, ref bool bAllAreSame);
    void getSWProperties(string propName, bool bFromActiveConfig, int valTypeIn, List<string> propVals, ref bool bAllAreSame);
    bool isX64BitProcess();
    void setSWProperties(string[] propNames, string[] propVals, int[] valTypes, bool[] applyTo);
    void showFilePropsDlg();
    void showMaterialPopup(int x, int y);
    void setSWPropertiesMultiMode(string[] propNames, string[] propVals, int[] valTypes, bool[] applyTo);
    void getAllDocNames(List<string> docNames);
    void getMSAccessDBStrings(string dbPathStr, string queryStr, List<string> itemNames);
    void setDocModified(bool bIsMultiMode);
    string getResolvedDimValue(string dimName, bool bActiveConfig);
    string getTranslatedString(string nameIn);
    void showPaneBuilderApp();
    void setFocusOnHostedWnd();
    void saveTemplateNameInDoc(string templatePath);
    void showTemplateOptionsDilaog(string templatePath);
    bool showLWSetToResolvedDlg(ref bool msgBoxShown);
    bool shouldSaveChanges();
    void wantDimSelNotification(bool yesNo);
    void refreshPage();
}

public class Field
{
    public string Name, Text;
}

public class wpfCustomPropsSheet
{
    public ISwSession Session;
    public string Layout, Message, Culture;
    public int Context;
    public bool MultiMode, ShowButton, MorePropsEnabled;
    public List<Field> Fields = new List<Field>();
    public Field Focus;

    private void load(int context, string fileName, bool multiMode)
    {
        Context = context;
        Layout = fileName;
        MultiMode = multiMode;
    }

    public void loadLayoutNull() => load(0, null, false);
    public void loadLayoutPart(string fileName) => load(1, fileName, false);
    public void loadLayoutAssy(string fileName) => load(2, fileName, false);
    public void loadLayoutDrawing(string fileName) => load(3, fileName, false);
    public void loadLayoutWeldment(string fileName) => load(4, fileName, false);
    public void loadNewTemplateFile(string fileName) => load(5, fileName, false);
    public void loadLayoutMultiMode(int doctype, string fileName) => load(doctype, fileName, true);

    public void loadLayoutMsg(string msg, bool showBtn)
    {
        Message = msg;
        ShowButton = showBtn;
    }

    public int getPageContext() => Context;
    public bool isMultiMode() => MultiMode;
    public void enableMorePropsBtnExternal(bool yesNo) => MorePropsEnabled = yesNo;
    public void refreshCultureInfo() => Culture = CultureInfo.CurrentUICulture.Name;
    public void garbageCollect() => GC.Collect();
    public void setTextBoxWithFocusToNull() => Focus = null;

    // A user types into a field, which gets the focus.
    public void type(string name, string text) => Fields.Add(Focus = new Field { Name = name, Text = text });

    public bool onProcessDimSelected(string dimName)
    {
        if (Focus != null)
        {
            Focus.Text = dimName;
        }
        return Focus != null;
    }

    public void clearPage()
    {
        Fields.Clear();
        Focus = null;
    }

    public void saveDataToModel(bool force)
    {
        string[] names = Fields.Select(f => f.Name).ToArray();
        string[] vals = Fields.Select(f => f.Text).ToArray();
        if (MultiMode)
        {
            Session.setSWPropertiesMultiMode(names, vals, new int[names.Length], new bool[names.Length]);
        }
        else
        {
            Session.setSWProperties(names, vals, new int[names.Length], new bool[names.Length]);
        }
    }

    public void reloadSWProps()
    {
        foreach (Field f in Fields)
        {
            string resolved = null;
            Session.getSWProperty(f.Name, false, 0, ref f.Text, ref resolved);
        }
    }
}

public static class customPropsSheetCreator
{
    private static wpfCustomPropsSheet s_sheet;

    public static wpfCustomPropsSheet getSheet() => s_sheet;

    // The host creates the one sheet with its session.
    public static wpfCustomPropsSheet createSheet(ISwSession session) => s_sheet = new wpfCustomPropsSheet { Session = session };

    public static void closeSheet() => s_sheet = null;
}
}
