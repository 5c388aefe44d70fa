/*
 * Drives the property sheet from the host side from the command line. It registers one document,
 * builds a bridge over a page and a window, and creates the sheet with that bridge as its session.
 * It then loads the template named by the first argument, types each later name=value pair into
 * the sheet, saves through the bridge, and prints each field's resolved value as read back through
 * the bridge.
 */
using System;

// The host's part: loads a part template, saves name=value pairs and reads them back.
internal static unsafe class Program
{
    private static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: mono example.exe <part template> [name=value ...]");
            return 1;
        }

        // The bridge's reads and writes work on the first document, so one must exist before
        // saving.
        Host.Docs.Add(new Doc { Name = "Part1" });
        HWND__ window = new HWND__();
        wfxCPropsInterface page = new wfxCPropsInterface();
        swCPropsInterface bridge = new swCPropsInterface(&page, &window);
        customPropsManaged.wpfCustomPropsSheet sheet = customPropsManaged.customPropsSheetCreator.createSheet(bridge);

        // The buffer is released right after loading, so the load call must take what it needs
        // from it before returning.
        ATL.WideCharBuffer fileName = new ATL.WideCharBuffer(args[0]);
        bridge.loadPartTemplate((ATL.NativeString*)&fileName);
        ATL.NativeString.Release((ATL.NativeString*)&fileName);
        Console.WriteLine($"template {sheet.Layout}, page context {bridge.getActiveContext()}");

        for (int i = 1; i < args.Length; i++)
        {
            // With a count of 2, only the first '=' splits, so "a=b=c" gives name "a" and value
            // "b=c"; each pair argument needs an '='.
            string[] pair = args[i].Split(new[] { '=' }, 2);
            sheet.type(pair[0], pair[1]);
        }
        bridge.saveDataToModel(true);

        foreach (customPropsManaged.Field field in sheet.Fields)
        {
            string unresolved = null, resolved = null;
            // Passing false reads the document's own property rather than the active
            // configuration's.
            bridge.getSWProperty(field.Name, false, 0, ref unresolved, ref resolved);
            Console.WriteLine($"{field.Name}={resolved}");
        }
        return 0;
    }
}
