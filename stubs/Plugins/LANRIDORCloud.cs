// Replacement for the LANRIDOR cloud spreadsheet service: a book is a folder named by its id in
// CLOUD_BOOKS_PATH (default: "cloud" in the data folder), with one CSV file per sheet whose header
// row names the public fields of the row type.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using UnityEngine;

public static class LANRIDORCloud
{
    static string Book(string id)
    {
        return Path.Combine(Environment.GetEnvironmentVariable("CLOUD_BOOKS_PATH") ?? Path.Combine(Application.persistentDataPath, "cloud"), id);
    }

    static string Sheet(string id, string sheet)
    {
        return Path.Combine(Book(id), sheet + ".csv");
    }

    public static void FetchBook(string id, Action<string, bool> callback)
    {
        callback(id, Directory.Exists(Book(id)));
    }

    public static bool HasSheet(string id, string sheet)
    {
        return File.Exists(Sheet(id, sheet));
    }

    public static T[] ReadSheet<T>(string id, string sheet)
    {
        using (var reader = new StreamReader(Sheet(id, sheet)))
        using (var csv = new CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = MemberTypes.Fields }))
        {
            return csv.GetRecords<T>().ToArray();
        }
    }
}
