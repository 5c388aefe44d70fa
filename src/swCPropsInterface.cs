/*
 * Bridges a native host and a WPF custom-properties sheet in both directions. Calls made by the
 * host look up the sheet through customPropsSheetCreator.getSheet() on every call and quietly do
 * nothing, or return 0 or false, when no sheet exists. Native string arguments are turned into
 * managed strings before they reach the sheet. The virtual ISwSession methods go the other way and
 * forward the sheet's requests to Module1 routines with the stored wfxCPropsInterface pointer. The
 * two pointers given to the constructor are the only state, and Dispose releases neither of them.
 */
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
public unsafe class swCPropsInterface : customPropsManaged.ISwSession, IDisposable
{
    #region Class members

    /// <summary>
    /// Set once by the constructor and passed unchanged as the first argument to each native
    /// forwarder, and never freed by this class.
    /// </summary>
    private wfxCPropsInterface* m_wfxInterface;
    /// <summary>
    /// The hosted window handle; isPageVisible checks it and setFocusOnHostedWnd gives it focus,
    /// and a null value makes isPageVisible report 0.
    /// </summary>
    private HWND__* m_hostedHWnd;

    #endregion // Class members

    /// <summary>
    /// Neither pointer is checked or copied here; both are kept exactly as given and used by later
    /// calls.
    /// </summary>
    public swCPropsInterface(wfxCPropsInterface* wfxInterface, HWND__* hostedHWnd)
    {
        m_wfxInterface = wfxInterface;
        m_hostedHWnd = hostedHWnd;
    }

    public int getActiveContext()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        // A missing sheet yields 0, so a caller cannot tell the case of no sheet from a sheet
        // whose context is 0.
        return sheet?.getPageContext() ?? 0;
    }

    public bool isMultiMode()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        // With no sheet this reports false, the same as a sheet that is not in multi mode.
        return sheet?.isMultiMode() ?? false;
    }

    public bool processDimSelected(string dimName)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();

		// The && short-circuits, so the sheet is asked only when it exists, and a missing sheet
		// reports that the selection was not handled.
		return sheet != null && sheet.onProcessDimSelected(dimName);
    }

    public void showCustomPropsSheetMsg(ATL.NativeString* msg, int showButton)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            // The native int flag becomes a bool, so any nonzero value, such as 2 or -1, means
            // show the button.
            bool showBtn = showButton != 0;
            // The NativeString pointer is reinterpreted as a WideCharBuffer pointer, and a managed
            // string is built from what Module1.eq returns, so the sheet never sees the native
            // pointer.
            string tmpMsg = new string(Module1.eq((ATL.WideCharBuffer*)msg));
            sheet.loadLayoutMsg(tmpMsg, showBtn);
        }
    }


    #region ISWCPropsSheetEvents Members

    public void clearPage()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        sheet?.clearPage();
    }

    public void garbageCollect()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            sheet.garbageCollect();
        }
    }

    public void enableMorePropsBtn(bool yesNo)
    {
        // While the hosted window is null, destroyed or hidden, this returns at once and the sheet
        // is not even fetched.
        if (isPageVisible() == 0)
        {
            return;
        }

        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        sheet?.enableMorePropsBtnExternal(yesNo);
    }

    public int isPageVisible()
    {
        
        int rv = 0;
        // A null handle returns 0 without calling into Win32.
        if (m_hostedHWnd != null)
        {
            // IsWindow rejects a stale handle whose window has already been destroyed, so
            // IsWindowVisible is only asked about a live window.
            if (Module1.IsWindow(m_hostedHWnd) != 0)
            {
                // IsWindowVisible returns nonzero only when the window and its parent windows are
                // visible, and callers compare this result only with 0.
                rv = Module1.IsWindowVisible(m_hostedHWnd);
            }
        }
        
        return rv;
    }

    public void loadNewTemplate(ATL.NativeString* filename)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            // The file name goes through the same pointer-to-managed-string conversion as the
            // message in showCustomPropsSheetMsg.
            string fname = new string(Module1.eq((ATL.WideCharBuffer*)filename));
            sheet.loadNewTemplateFile(fname);
        }
    }

    public void refreshCultureInfo()
    {
        // As in enableMorePropsBtn, this does nothing while the page cannot be seen.
        if (isPageVisible() == 0)
        {
            return;
        }

        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        sheet?.refreshCultureInfo();
    }

    public void setTextBoxWithFocusToNull()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        sheet?.setTextBoxWithFocusToNull();
    }

    #endregion

    #region ISwSession Members

    public virtual bool getSWProperty(string strProp, bool bFromActiveConfig, int valueType, 
        ref string unresolvedValOut, ref string resolvedValOut)
    {
        // The ref arguments are passed through, so whatever the callee assigns to them reaches the
        // caller, and its bool result is returned unchanged.
        return Module1.bv(m_wfxInterface, strProp, bFromActiveConfig, valueType, ref unresolvedValOut, ref resolvedValOut);
    }

    public virtual string getSWLinkedPropertyVal(string strProp, bool bFromActiveConfig, ref string unresolvedValOut)
    {
        return Module1.bw(m_wfxInterface, strProp, bFromActiveConfig, ref unresolvedValOut);
    }

    public virtual void getSWLinkedProperties(string propName, bool bFromActiveConfig, List<string> propVals,
        List<string> propUnresolvedVals, ref bool bAllAreSame)
    {
        // The lists are reference objects and bAllAreSame is passed by ref, so the callee's
        // changes to them are visible to the caller once this returns.
        Module1.cg(m_wfxInterface, propName, bFromActiveConfig, propVals, propUnresolvedVals, ref bAllAreSame);
    }

    public virtual void getSWProperties(string propName, bool bFromActiveConfig, int valTypeIn, List<string> propVals, ref bool bAllAreSame)
    {
        Module1.ch(m_wfxInterface, propName, bFromActiveConfig, valTypeIn, propVals, ref bAllAreSame);
    }

    public virtual bool isX64BitProcess()
    {
        return Module1.ck(m_wfxInterface);
    }

    public virtual void setSWProperties(string[] propNames, string[] propVals, int[] valTypes, bool[] applyTo)
    {
        // The four arrays are passed on as they are, and nothing here checks that their lengths
        // agree.
        Module1.bx(m_wfxInterface, propNames, propVals, valTypes, applyTo);
    }

    public virtual void showFilePropsDlg()
    {
        Module1.ca(m_wfxInterface);
    }

    public virtual void showMaterialPopup(int x, int y)
    {
        Module1.cf(m_wfxInterface, x, y);
    }

    public virtual void setSWPropertiesMultiMode(string[] propNames, string[] propVals, int[] valTypes, bool[] applyTo)
    {
        Module1.bz(m_wfxInterface, propNames, propVals, valTypes, applyTo);
    }

    public virtual void getAllDocNames(List<string> docNames)
    {
        Module1.ci(m_wfxInterface, docNames);
    }

    public virtual void getMSAccessDBStrings(string dbPathStr, string queryStr, List<string> itemNames)
    {
        Module1.cj(m_wfxInterface, dbPathStr, queryStr, itemNames);
    }

    public virtual void setDocModified(bool bIsMultiMode)
    {
        Module1.cl(m_wfxInterface, bIsMultiMode);
    }

    public virtual string getResolvedDimValue(string dimName, bool bActiveConfig)
    {
        return Module1.cn(m_wfxInterface, dimName, bActiveConfig);
    }

    public virtual string getTranslatedString(string nameIn)
    {
        return Module1.co(m_wfxInterface, nameIn);
    }

    public virtual void showPaneBuilderApp()
    {
        Module1.cb(m_wfxInterface);
    }

    public virtual void setFocusOnHostedWnd()
    {
        // This uses the window handle rather than the interface pointer, and unlike isPageVisible
        // it does not check for null or IsWindow first.
        Module1.SetFocus(m_hostedHWnd);
    }

    public virtual void saveTemplateNameInDoc(string templatePath)
    {
        Module1.cq(m_wfxInterface, templatePath);
    }

    public virtual void showTemplateOptionsDilaog(string templatePath)
    {
        Module1.cc(m_wfxInterface, templatePath);
    }

    public virtual bool showLWSetToResolvedDlg(ref bool msgBoxShown)
    {
        return Module1.cd(m_wfxInterface, ref msgBoxShown);
    }

    public virtual bool shouldSaveChanges()
    {
        return Module1.ce(m_wfxInterface);
    }

    public virtual void wantDimSelNotification(bool yesNo)
    {
        Module1.cm(m_wfxInterface, yesNo);
    }

    public void loadNullTemplate()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        // With no sheet, no layout is loaded.
        sheet?.loadLayoutNull();
    }

    public void loadPartTemplate(ATL.NativeString* fileName)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            // The four per-document template loaders differ only in which sheet loader receives
            // the converted file name.
            string tmpFileName = new string(Module1.eq((ATL.WideCharBuffer*)fileName));
            sheet.loadLayoutPart(tmpFileName);
        }
    }

    public void loadWeldmentTemplate(ATL.NativeString* fileName)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            string tmpFileName = new string(Module1.eq((ATL.WideCharBuffer*)fileName));
            sheet.loadLayoutWeldment(tmpFileName);
        }
    }

    public void loadAssyTemplate(ATL.NativeString* fileName)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            string tmpFileName = new string(Module1.eq((ATL.WideCharBuffer*)fileName));
            sheet.loadLayoutAssy(tmpFileName);
        }
    }

    public void loadDrawTemplate(ATL.NativeString* fileName)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            string tmpFileName = new string(Module1.eq((ATL.WideCharBuffer*)fileName));
            sheet.loadLayoutDrawing(tmpFileName);
        }
    }

    public void loadMultiMode(int doctype, ATL.NativeString* filename)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        if (sheet != null)
        {
            string tmpFileName = new string(Module1.eq((ATL.WideCharBuffer*)filename));
            // The document type is passed through unchanged along with the converted file name.
            sheet.loadLayoutMultiMode(doctype, tmpFileName);
        }
    }

    public void saveDataToModel(bool force)
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        // The force flag goes to the sheet unchanged, and nothing happens when there is no sheet.
        sheet?.saveDataToModel(force);
    }

    public void reloadSWPropsFromModel()
    {
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.getSheet();
        sheet?.reloadSWProps();
    }

    /// <summary>
    /// The only forwarder that checks the native interface for null.
    /// </summary>
    public virtual void refreshPage()
    {
        if (m_wfxInterface != null)
        {
            Module1.cp(m_wfxInterface);
        }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// The body is empty because the fields are raw pointers that this class does not free, so
    /// there is nothing to release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        // This class no longer has a Finalizer.
        Dispose(true);
        // This tells the runtime not to run a finalizer for the object, and it has no effect when
        // no finalizer is defined.
        GC.SuppressFinalize(this);
    }

    #endregion
}
