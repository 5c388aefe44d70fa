// Stand-in for the host CAD program: its open documents (the active one first; in multi mode every
// open one is selected), translations, the dialogs it was asked to show and how the user answers,
// dimension selections, page refreshes, and the Access database engine, run here with SQLite.
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

// ReSharper disable once CheckNamespace
public class Doc
{
    public string Name, Template;
    public bool Modified;
    public Dictionary<string, string> Props = new Dictionary<string, string>();
    public Dictionary<string, string> ConfigProps = new Dictionary<string, string>();
    public Dictionary<string, string> Dims = new Dictionary<string, string>();

    public Dictionary<string, string> props(bool activeConfig) => activeConfig ? ConfigProps : Props;

    /// <summary>
    /// A value that names a dimension resolves to that dimension's value.
    /// </summary>
    public string resolve(string value) => Dims.TryGetValue(value, out string dim) ? dim : value;
}

public static class Host
{
    public static List<Doc> Docs;
    public static Dictionary<string, string> Translations;
    public static List<string> Shown;
    public static bool MultiMode, Answer, SendDimSel;
    public static int Refreshes;

    static Host()
    {
        Reset();
    }

    public static void Reset()
    {
        Docs = new List<Doc>();
        Translations = new Dictionary<string, string>();
        Shown = new List<string>();
        MultiMode = Answer = SendDimSel = false;
        Refreshes = 0;
    }

    public static IEnumerable<Doc> Selected => MultiMode ? Docs : Docs.Take(1);

    /// <summary>
    /// Shows a dialog and gives back the user's answer.
    /// </summary>
    public static bool Show(string dialog)
    {
        Shown.Add(dialog);
        return Answer;
    }

    public static void Query(string dbPath, string query, List<string> firstColumn)
    {
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + dbPath))
        {
            connection.Open();
            using (SqliteCommand command = new SqliteCommand(query, connection))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    firstColumn.Add(reader[0].ToString());
                }
            }
        }
    }
}
