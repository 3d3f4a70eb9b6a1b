// Stand-in for the native core under 013_InfoGarbeLia (Info.GarbeLia), which is not in the tree: the
// database file its wrappers reach. It keeps the library in SQLite (Microsoft.Data.Sqlite) with the schema
// in Schema.sql, embedded in Info.GarbeLia. Written from the wrappers' callers; no behaviour of the maker's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;

/// <summary>The native enums the existing wrappers cast to.</summary>
internal enum THUMBNAIL_USE_TYPE { }
internal enum THUMBNAIL_DISPLAY_MODE { }
internal enum BOOKSHELF_DISPLAY_TYPE { }
internal enum SMART_SECTION { }

/// <summary>
/// One open database file. Every wrapper (library, viewer, common, licence, metadata) opens one through
/// CDatabaseWrapper; values always go in as parameters @p0, @p1, ... Callers on several threads share the
/// connection: each use of it holds LockObject, which CDatabaseLock also holds around a whole write.
/// </summary>
internal sealed class NativeDatabase : IDisposable
{
	internal const int SchemaVersion = 1;

	internal readonly object LockObject = new object();

	internal SqliteConnection Connection;

	internal NativeDatabase(string path)
	{
		Connection = Open(path);
		Apply(Connection);
	}

	internal static SqliteConnection Open(string path)
	{
		SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		connection.Open();
		return connection;
	}

	/// <summary>The schema as it ships, applied on every open; CREATE ... IF NOT EXISTS keeps data.</summary>
	internal static string Schema
	{
		get
		{
			using (Stream stream = typeof(NativeDatabase).Assembly.GetManifestResourceStream("Info.GarbeLia.Schema.sql"))
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
	}

	/// <summary>
	/// Applies the schema: missing tables are made, and columns that a table of an older file lacks are
	/// added with their defaults, so the data stays.
	/// </summary>
	internal static void Apply(SqliteConnection connection)
	{
		Run(connection, Schema);
		using (SqliteConnection current = Open(":memory:"))
		{
			Run(current, Schema);
			foreach (string table in Column(current, "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'", 0))
			{
				List<string> existing = Column(connection, "PRAGMA table_info(" + table + ")", 1);
				using (SqliteCommand command = current.CreateCommand())
				{
					command.CommandText = "PRAGMA table_info(" + table + ")";
					List<string> adds = new List<string>();
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							if (!existing.Contains(reader.GetString(1)))
							{
								adds.Add("ALTER TABLE " + table + " ADD COLUMN " + reader.GetString(1) + " " + reader.GetString(2) +
									(reader.GetInt32(3) != 0 ? " NOT NULL" : "") + (reader.IsDBNull(4) ? "" : " DEFAULT " + reader.GetString(4)));
							}
						}
					}
					adds.ForEach(sql => Run(connection, sql));
				}
			}
		}
	}

	private static void Run(SqliteConnection connection, string sql)
	{
		using (SqliteCommand command = connection.CreateCommand())
		{
			command.CommandText = sql;
			command.ExecuteNonQuery();
		}
	}

	private static List<string> Column(SqliteConnection connection, string sql, int ordinal)
	{
		List<string> values = new List<string>();
		using (SqliteCommand command = connection.CreateCommand())
		{
			command.CommandText = sql;
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					values.Add(reader.GetString(ordinal));
				}
			}
		}
		return values;
	}

	internal SqliteCommand Command(string sql, object[] args)
	{
		SqliteCommand command = Connection.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < args.Length; i++)
		{
			command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
		}
		return command;
	}

	internal int Execute(string sql, params object[] args)
	{
		lock (LockObject)
		using (SqliteCommand command = Command(sql, args))
		{
			return command.ExecuteNonQuery();
		}
	}

	internal long Insert(string sql, params object[] args)
	{
		lock (LockObject)
		{
			Execute(sql, args);
			return Long("SELECT last_insert_rowid()");
		}
	}

	internal object Scalar(string sql, params object[] args)
	{
		lock (LockObject)
		using (SqliteCommand command = Command(sql, args))
		{
			object value = command.ExecuteScalar();
			return value == DBNull.Value ? null : value;
		}
	}

	internal long Long(string sql, params object[] args)
	{
		object value = Scalar(sql, args);
		return value == null ? 0 : Convert.ToInt64(value);
	}

	internal string Text(string sql, params object[] args)
	{
		object value = Scalar(sql, args);
		return value == null ? null : Convert.ToString(value);
	}

	internal List<T> Query<T>(string sql, Func<Row, T> read, params object[] args)
	{
		List<T> list = new List<T>();
		lock (LockObject)
		using (SqliteCommand command = Command(sql, args))
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			Row row = new Row(reader);
			while (reader.Read())
			{
				list.Add(read(row));
			}
		}
		return list;
	}

	public void Dispose()
	{
		lock (LockObject)
		if (Connection != null)
		{
			Connection.Dispose();
			Connection = null;
		}
	}

	/// <summary>Reads a column of the current row by name; NULL reads as the type's default.</summary>
	internal sealed class Row
	{
		private readonly SqliteDataReader reader;

		internal Row(SqliteDataReader reader)
		{
			this.reader = reader;
		}

		private object Value(string name)
		{
			object value = reader[name];
			return value == DBNull.Value ? null : value;
		}

		internal int Int(string name) => Value(name) == null ? 0 : Convert.ToInt32(Value(name));

		internal long Long(string name) => Value(name) == null ? 0 : Convert.ToInt64(Value(name));

		internal double Double(string name) => Value(name) == null ? 0 : Convert.ToDouble(Value(name));

		internal bool Bool(string name) => Long(name) != 0;

		internal string Text(string name) => Value(name) == null ? null : Convert.ToString(Value(name));
	}
}

internal partial class Module1
{
	private static int lastError;

	private static bool libraryLocked;

	internal static string deletePermitDir;

	/// <summary>Opens (and creates when missing) a database file; the handle is what p() hands back.</summary>
	internal static IntPtr OpenDatabase(string path)
	{
		try
		{
			lastError = 0;
			return GCHandle.ToIntPtr(GCHandle.Alloc(new NativeDatabase(path)));
		}
		catch (SqliteException ex)
		{
			lastError = ex.SqliteErrorCode;
			throw;
		}
	}

	internal static NativeDatabase Db(IntPtr handle)
	{
		NativeDatabase db = (NativeDatabase)GCHandle.FromIntPtr(handle).Target;
		if (db.Connection == null)
		{
			throw new ObjectDisposedException("NativeDatabase");
		}
		return db;
	}

	internal static object LockOf(IntPtr handle) => ((NativeDatabase)GCHandle.FromIntPtr(handle).Target).LockObject;

	internal static void CloseDatabase(IntPtr handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(handle);
		((NativeDatabase)gcHandle.Target).Dispose();
		gcHandle.Free();
	}

	/// <summary>Force close: the connection goes, the handle stays until CDatabaseWrapper is disposed.</summary>
	internal static void hky(IntPtr db)
	{
		((NativeDatabase)GCHandle.FromIntPtr(db).Target).Dispose();
	}

	internal static int hnk() => lastError;

	internal static void hnh(bool isLocked)
	{
		libraryLocked = isLocked;
	}

	internal static bool hng() => libraryLocked;

	/// <summary>Before the process ends: no pooled connection stays open.</summary>
	internal static void hni()
	{
		SqliteConnection.ClearAllPools();
	}

	internal static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
}
