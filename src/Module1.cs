/*
 * Serves the bridge's requests by working on the host's documents; the page pointer is only passed
 * along, never read. Single-document requests use Host.Docs[0] or Host.Docs.Take(1), and
 * multi-document ones use Host.Selected. A read looks a name up in the document-level or
 * configuration-level dictionary chosen by a flag, then resolves the text through the document's
 * dimensions. Writes from both the single and the multi path go through set. Dialog requests
 * record their name with Host.Show and return its answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The native page's members that the bridge calls; they work on the host's documents.
/// </summary>
// ReSharper disable once CheckNamespace
public static unsafe partial class Module1
{
    /// <summary>
    /// Host.Docs must hold at least one document, or [0] throws. A missing property leaves value
    /// null, so the unresolved output becomes "" and the result is false. For example,
    /// Weight="D1@Sketch1" with dimension D1@Sketch1="25" gives "D1@Sketch1", "25" and true.
    /// </summary>
    public static bool bv(wfxCPropsInterface* page, string strProp, bool bFromActiveConfig, int valueType, ref string unresolvedValOut, ref string resolvedValOut)
    {
        Doc doc = Host.Docs[0];
        bool found = doc.props(bFromActiveConfig).TryGetValue(strProp, out string value);
        unresolvedValOut = value ?? "";
        resolvedValOut = doc.resolve(unresolvedValOut);
        return found;
    }

    /// <summary>
    /// The found flag from bv is dropped; callers get the resolved text as the result and the raw
    /// text through the ref.
    /// </summary>
    public static string bw(wfxCPropsInterface* page, string strProp, bool bFromActiveConfig, ref string unresolvedValOut)
    {
        string resolved = null;
        bv(page, strProp, bFromActiveConfig, 0, ref unresolvedValOut, ref resolved);
        return resolved;
    }

    /// <summary>
    /// Values are appended and never cleared, so entries already in propVals take part in the
    /// comparison. propUnresolvedVals may be null, but propVals may not. Fewer than two distinct
    /// values counts as all the same, so an empty list gives true; "25","25" gives true and
    /// "25","30" gives false.
    /// </summary>
    public static void cg(wfxCPropsInterface* page, string propName, bool bFromActiveConfig, List<string> propVals, List<string> propUnresolvedVals, ref bool bAllAreSame)
    {
        foreach (Doc doc in Host.Selected)
        {
            doc.props(bFromActiveConfig).TryGetValue(propName, out string value);
            propUnresolvedVals?.Add(value ?? "");
            propVals.Add(doc.resolve(value ?? ""));
        }
        bAllAreSame = propVals.Distinct().Count() < 2;
    }

    /// <summary>
    /// valTypeIn is not used, and no unresolved list is collected.
    /// </summary>
    public static void ch(wfxCPropsInterface* page, string propName, bool bFromActiveConfig, int valTypeIn, List<string> propVals, ref bool bAllAreSame)
        => cg(page, propName, bFromActiveConfig, propVals, null, ref bAllAreSame);

    public static bool ck(wfxCPropsInterface* page) => Environment.Is64BitProcess;

    /// <summary>
    /// For each name i, applyTo[i] picks the configuration dictionary when true and the document
    /// dictionary when false; the indexer overwrites existing values. propVals and applyTo must be
    /// at least as long as propNames.
    /// </summary>
    private static void set(IEnumerable<Doc> docs, string[] propNames, string[] propVals, bool[] applyTo)
    {
        foreach (Doc doc in docs)
        {
            for (int i = 0; i < propNames.Length; i++)
            {
                doc.props(applyTo[i])[propNames[i]] = propVals[i];
            }
        }
    }

    /// <summary>
    /// Take(1) writes only the first document, even when several are selected; with no documents it
    /// writes nothing.
    /// </summary>
    public static void bx(wfxCPropsInterface* page, string[] propNames, string[] propVals, int[] valTypes, bool[] applyTo)
        => set(Host.Docs.Take(1), propNames, propVals, applyTo);

    public static void bz(wfxCPropsInterface* page, string[] propNames, string[] propVals, int[] valTypes, bool[] applyTo)
        => set(Host.Selected, propNames, propVals, applyTo);

    public static void ca(wfxCPropsInterface* page) => Host.Show("file properties");

    public static void cf(wfxCPropsInterface* page, int x, int y) => Host.Show($"material at {x}, {y}");

    public static void ci(wfxCPropsInterface* page, List<string> docNames)
        => docNames.AddRange(Host.Selected.Select(doc => doc.Name));

    public static void cj(wfxCPropsInterface* page, string dbPathStr, string queryStr, List<string> itemNames)
        => Host.Query(dbPathStr, queryStr, itemNames);

    /// <summary>
    /// Only sets the flag; nothing here clears it.
    /// </summary>
    public static void cl(wfxCPropsInterface* page, bool bIsMultiMode)
    {
        foreach (Doc doc in bIsMultiMode ? Host.Selected : Host.Docs.Take(1))
        {
            doc.Modified = true;
        }
    }

    /// <summary>
    /// bActiveConfig is not used; an unknown dimension returns null.
    /// </summary>
    public static string cn(wfxCPropsInterface* page, string dimName, bool bActiveConfig)
    {
        Host.Docs[0].Dims.TryGetValue(dimName, out string value);
        return value;
    }

    /// <summary>
    /// A name without a translation comes back unchanged.
    /// </summary>
    public static string co(wfxCPropsInterface* page, string nameIn)
        => Host.Translations.TryGetValue(nameIn, out string translated) ? translated : nameIn;

    public static void cb(wfxCPropsInterface* page) => Host.Show("pane builder");

    public static void cq(wfxCPropsInterface* page, string templatePath) => Host.Docs[0].Template = templatePath;

    public static void cc(wfxCPropsInterface* page, string templatePath) => Host.Show("template options " + templatePath);

    /// <summary>
    /// msgBoxShown is set to true before the dialog, whatever its answer.
    /// </summary>
    public static bool cd(wfxCPropsInterface* page, ref bool msgBoxShown)
    {
        msgBoxShown = true;
        return Host.Show("set linked values to resolved");
    }

    public static bool ce(wfxCPropsInterface* page) => Host.Show("save changes");

    public static void cm(wfxCPropsInterface* page, bool yesNo) => Host.SendDimSel = yesNo;

    /// <summary>
    /// Each call adds one to the refresh count.
    /// </summary>
    public static void cp(wfxCPropsInterface* page) => Host.Refreshes++;
}
