// Stand-in for the game server and CDN: the shipped data under <resources>/Server (database rows, localization,
// lobby maps, promotion list), turned into the files the game downloads and the facts the handlers answer from.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Data.Sqlite;

class GameData
{
	public int DbVersion, L10nVersion;
	public byte[] Db, L10nZip, Promotion;
	public string ServerDir = "", MapDir = "", DbFile = "";
	public List<int> Cars = new(), Pets = new(), CrazyChapters = new();
	// The model bundles of the cars and pets (the game's names carkit/car<mid>, petkit/pet<mid>), served by the CDN.
	public List<string> Bundles = new();
	public int LastChapter = 1, StagesPerChapter = 1;

	public GameData(string resources, string dataDir, int port)
	{
		string dir = ServerDir = Path.Combine(resources, "Server");
		byte[] sql = File.ReadAllBytes(Path.Combine(dir, "db.sql"));
		DbVersion = Version(sql);
		string dbFile = Path.Combine(dataDir, "ldb", DbVersion + ".sqlite");
		Directory.CreateDirectory(Path.GetDirectoryName(dbFile));
		File.Delete(dbFile);
		using (var db = new SqliteConnection("Data Source=" + dbFile + ";Pooling=False")) {
			db.Open();
			Exec(db, Encoding.UTF8.GetString(sql));
			Cars = Ints(db, "SELECT pid FROM Cars ORDER BY pid");
			Pets = Ints(db, "SELECT pid FROM Pets ORDER BY pid");
			Bundles = Ints(db, "SELECT DISTINCT mid FROM Cars").ConvertAll(m => "carkit/car" + m);
			Bundles.AddRange(Ints(db, "SELECT DISTINCT mid FROM Pets").ConvertAll(m => "petkit/pet" + m));
			CrazyChapters = Ints(db, "SELECT id FROM CrazyChapters ORDER BY id");
			LastChapter = Math.Max(1, Ints(db, "SELECT IFNULL(MAX(id), 1) FROM Chapters")[0]);
			StagesPerChapter = Math.Max(1, Ints(db, "SELECT IFNULL(MAX(stage_no), 1) FROM Stages")[0]);
		}
		Db = File.ReadAllBytes(DbFile = dbFile);

		// The links in the texts name this machine's default port; a server on another port serves its own.
		byte[] csv = Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(dir, "../StreamingAssets/l10n")).Replace("localhost:47433/", "localhost:" + port + "/"));
		L10nVersion = Version(csv);
		using (var ms = new MemoryStream()) {
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			using (var entry = zip.CreateEntry("l10n.csv").Open())
				entry.Write(csv);
			L10nZip = ms.ToArray();
		}

		string promo = Path.Combine(dir, "promotion.json");
		Promotion = Encoding.UTF8.GetBytes(File.Exists(promo) ? File.ReadAllText(promo).Replace("localhost:47433/", "localhost:" + port + "/") : "[]");
		MapDir = Path.Combine(dir, "mapc");
	}

	static void Exec(SqliteConnection db, string sql)
	{
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		cmd.ExecuteNonQuery();
	}

	static List<int> Ints(SqliteConnection db, string sql)
	{
		var list = new List<int>();
		using var cmd = db.CreateCommand();
		cmd.CommandText = sql;
		using var r = cmd.ExecuteReader();
		while (r.Read()) list.Add(Convert.ToInt32(r.GetValue(0)));
		return list;
	}

	// A stable positive int from the file's content: the version changes exactly when the content does.
	static int Version(byte[] content) => (int)(BitConverter.ToUInt32(SHA256.HashData(content)) % 2000000000) + 1;

	// The lobby map of an adventure chapter is mapc/<name><chapter>.json, of a crazy chapter mapc/crazy<id>.json;
	// the hash is the MD5 of the "blocks" text, as MapDataLoader stores and checks it.
	public Dictionary<string, object> Map(int mapId, int number, bool crazy)
	{
		if (!Directory.Exists(MapDir)) return null;
		foreach (var path in Directory.GetFiles(MapDir, "*.json").OrderBy(p => p, StringComparer.Ordinal)) {
			string name = Path.GetFileNameWithoutExtension(path);
			string digits = new string(name.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
			if (digits.Length == 0 || int.Parse(digits) != number || name.StartsWith("crazy", StringComparison.OrdinalIgnoreCase) != crazy)
				continue;
			using var doc = JsonDocument.Parse(File.ReadAllText(path));
			var blocks = doc.RootElement.GetProperty("blocks");
			string text = blocks.ValueKind == JsonValueKind.String ? blocks.GetString() : blocks.GetRawText();
			string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
			return new() { ["id"] = mapId.ToString(), ["file"] = name, ["hash"] = hash };
		}
		return null;
	}
}
