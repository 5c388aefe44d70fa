// Stand-in for the host CAD program: documents (the active one first; in multi mode all are
// selected), translations, dialogs, page refreshes and the Access database engine, run with SQLite.
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

public class Doc
{
    public string Name, Template;
    public bool Modified;
    public Dictionary<string, string> Props = new Dictionary<string, string>();
    public Dictionary<string, string> ConfigProps = new Dictionary<string, string>();
    public Dictionary<string, string> Dims = new Dictionary<string, string>();

    public Dictionary<string, string> props(bool activeConfig) => activeConfig ? ConfigProps : Props;

    // A value that names a dimension resolves to its value.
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
            SqliteDataReader reader = new SqliteCommand(query, connection).ExecuteReader();
            while (reader.Read())
            {
                firstColumn.Add(reader[0].ToString());
            }
        }
    }
}
