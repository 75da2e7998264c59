/*
 * Runs one SQL command per call against a file database in the persistent data path, creating it
 * from the GameData.sql script beside the program when the file is missing. Every public call
 * opens its own connection and disposes it before returning, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The game's SQLite database in the persistent data path, made from GameData.sql on first use.
/// Values always go in as parameters.
/// </summary>
public static class GameDatabase
{
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "game.db"); } }

	static SqliteConnection Open()
	{
		// fresh has to be checked before opening, because opening creates an empty file. Checking
		// afterwards would always find the file and skip the schema script.
		bool fresh = !File.Exists(FilePath);
		Directory.CreateDirectory(Application.persistentDataPath);
		// With pooling off, disposing the connection closes the file.
		var connection = new SqliteConnection("Data Source=" + FilePath + ";Pooling=False");
		connection.Open();
		if (fresh) {
			Debug.Log("Creando base de datos en " + FilePath);
			Command(connection, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameData.sql"))).ExecuteNonQuery();
		}
		return connection;
	}

	static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
	{
		var command = connection.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < values.Length; i++) {
			// Parameter names follow position, so the first value binds to @p0. For example,
			// Command(c, "... WHERE car = @p0", 3) binds 3. Null values go in as DBNull, which
			// stores NULL.
			command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
		}
		return command;
	}

	public static int Execute(string sql, params object[] values)
	{
		using (var connection = Open()) {
			return Command(connection, sql, values).ExecuteNonQuery();
		}
	}

	public static object Scalar(string sql, params object[] values)
	{
		using (var connection = Open()) {
			return Command(connection, sql, values).ExecuteScalar();
		}
	}

	/// <summary>
	/// read runs once per row while the reader is open. It must copy values out, because the reader
	/// and connection close before the list is returned.
	/// </summary>
	public static List<T> Rows<T>(Func<SqliteDataReader, T> read, string sql, params object[] values)
	{
		var rows = new List<T>();
		using (var connection = Open())
		using (var reader = Command(connection, sql, values).ExecuteReader()) {
			while (reader.Read()) {
				rows.Add(read(reader));
			}
		}
		return rows;
	}
}
