/*
 * Finds running Visual Studio instances through the COM Running Object Table and opens a file at a
 * given line in one of them. GetRunningObjectTable maps each registered moniker's display name to
 * its object, GetIDEInstances keeps entries named "!VisualStudio.DTE…" that cast to _DTE, and
 * OpenFile picks one instance. When several instances run, OpenFile asks the user and remembers
 * the choice in a static field that every selector object shares.
 */
using EnvDTE;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace TB5TraceView
{
  // ***********  APPLICATIONSELECTOR  ***********
  // Used to open DevStudio file to a certain line
  class ApplicationSelector
  {
    // ***********  ATTRIBUTES  ***********
    [DllImport("ole32.dll")]
    public static extern int GetRunningObjectTable(int reserved, out ComTypes.IRunningObjectTable prot);
    [DllImport("ole32.dll")]
    public static extern int CreateBindCtx(int reserved, out ComTypes.IBindCtx ppbc);

    /// <summary>
    /// Version and solution file of the IDE the user last picked. While a matching instance still
    /// runs, OpenFile uses it and skips the dialog.
    /// </summary>
    private static IDEInstance m_lastSelectedIDE;

    // ***********  METHODS  ***********

    public static Hashtable GetRunningObjectTable()
    {
      Hashtable hashtable = new Hashtable();
      ComTypes.IRunningObjectTable prot;
      ComTypes.IEnumMoniker enumMoniker;
      ComTypes.IMoniker[] rgelt = new ComTypes.IMoniker[1];
      GetRunningObjectTable(0, out prot);
      prot.EnumRunning(out enumMoniker);
      enumMoniker.Reset();
      // Next returns 0 (S_OK) only when it fetched the one requested moniker, so the loop ends
      // once the table is exhausted.
      while (enumMoniker.Next(1, rgelt, IntPtr.Zero) == 0)
      {
        ComTypes.IBindCtx ppbc;
        CreateBindCtx(0, out ppbc);
        string ppszDisplayName;
        rgelt[0].GetDisplayName(ppbc, null, out ppszDisplayName);
        object ppunkObject;
        prot.GetObject(rgelt[0], out ppunkObject);
        // If two monikers share a display name, the later one overwrites the earlier entry.
        hashtable[ppszDisplayName] = ppunkObject;
      }
      return hashtable;
    }

    // Get instances of all running DevEnvironments
    public static ArrayList GetIDEInstances()
    {
      ArrayList arrayList = new ArrayList();
      IDictionaryEnumerator enumerator = GetRunningObjectTable().GetEnumerator();
      while (enumerator.MoveNext())
      {
        if (((string) enumerator.Key).StartsWith("!VisualStudio.DTE"))
        {
          EnvDTE._DTE dte = enumerator.Value as EnvDTE._DTE;
          if (dte != null)
            arrayList.Add(new IDEInstance(dte));
        }
      }
      return arrayList;
    }

    // Open file in DevEnvironment
    public void OpenFile(string fileName, int line)
    {
      ArrayList ideInstances = GetIDEInstances();
      EnvDTE._DTE app = null;
      switch (ideInstances.Count)
      {
        case 0:
          break;
        case 1:
          app = ((IDEInstance) ideInstances[0]).Application;
          break;
        default:
          if (m_lastSelectedIDE != null)
          {
            foreach (IDEInstance ideInstance in ideInstances)
            {
              // There is no break here, so if several instances match, the last one in the list
              // wins.
              if (ideInstance.Version == m_lastSelectedIDE.Version && ideInstance.SolutionFile == m_lastSelectedIDE.SolutionFile)
                app = ideInstance.Application;
            }
          }
          if (app == null)
          {
            SelectIDE selectIde = new SelectIDE(ideInstances);
            // Cancelling the dialog leaves app null, so the method returns without opening
            // anything.
            if (selectIde.ShowDialog() != DialogResult.OK)
              break;
            app = ((IDEInstance) ideInstances[selectIde.SelectedIndex]).Application;
            // Stores only the version and solution file, so a later call can match a live instance
            // again.
            m_lastSelectedIDE = new IDEInstance(((IDEInstance) ideInstances[selectIde.SelectedIndex]).Version, ((IDEInstance) ideInstances[selectIde.SelectedIndex]).SolutionFile);
            break;
          }
          break;
      }
      if (app == null)
        return;
      Window window = app.OpenFile(null, fileName);
      EnvDTE.TextSelection selection = window.Document.Selection as EnvDTE.TextSelection;
      window.Activate();
      // Passing true selects the whole target line as well as moving the caret to it.
      selection.GotoLine(line, true);
      app.MainWindow.Visible = true;
      app.MainWindow.Activate();
    }
  }
}
