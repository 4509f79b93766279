/*
 * Stores recognitions in a local SQLite file as encrypted, serialized quote messages and reads
 * them back by owner. The static constructor first moves rows from the legacy file into the new
 * one. It decrypts them with the legacy key and saves them again through SaveAll with the current
 * encryption. It then makes sure the new file and its tables exist. ReadAll and ReadAllOld are
 * lazy iterators over the ticks table that rebuild each entity with Recognition.Parse. SaveAll
 * inserts only entities not yet flagged as saved, in one transaction, and flags them after the
 * commit.
 */
using CommonUtility;
using DORLABEX.Common;
using DORLABEX.Common.Algorithms;
using DORLABEX.Common.Helpers;
using DORLABEX.Recognition.Context.Entities;
using SQL.Abstracts;
using SQLite.NET;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using static CU.Core.Branding;

namespace DORLABEX.Recognition.Context {
    /// <summary>
    /// Any use of a public member runs the static constructor first, so migration and table
    /// creation happen before the first read or save.
    /// </summary>
    public static class DBProvider {
        public const string DATABASEOLD = "Recognition.sqlite";
        public const string DATABASE = "ICEChat.sqlite";

        // Placeholder: set the key of the legacy database.
        private static readonly byte[] ENCRYPTION_KEY_OLD = new byte[32];
        /// <summary>
        /// Both files sit in the application's data folder, and these paths feed the connection
        /// strings and the File.Exists checks that decide migration and creation.
        /// </summary>
        private static readonly string _databaseFileOld = Path.Combine(Folder.Data, DATABASEOLD);
        private static readonly string _databaseFile = Path.Combine(Folder.Data, DATABASE);
        private static readonly string _connectionStringOld = $"Data Source={_databaseFileOld}; Version=3;";
        private static readonly string _connectionString = $"Data Source={_databaseFile}; Version=3;";

        /// <summary>
        /// Order matters: conversion only runs while the new file is missing, so creating the
        /// database first would stop it from ever running, and conversion creates the new file
        /// itself through SaveAll.
        /// </summary>
        static DBProvider() {
            // Convert old database into new one if exsits.
            ConvertOldDatabase();
            // Create database if not exists.
            CreateDatabaseIfNotExists();
        }

        #region Implementation

        private static void ConvertOldDatabase() {
            // Conversion is happening only once when new DB does not exists.
            if (File.Exists(_databaseFileOld) && !File.Exists(_databaseFile)) {
                try {
                    // ToList reads every legacy row before SaveAll starts, so the legacy
                    // connection is closed before writing begins; rows whose message has no owner
                    // are stored under "System".
                    SaveAll(ReadAllOld().ToList(), "System");
                }
                catch (Exception error) {
                    var message = $"Unable to convert old database {_databaseFileOld} to new database {_databaseFile}.";
                    // A failed conversion is passed to AssertError with a message instead of being
                    // thrown out of the static constructor here.
                    error.AssertError(message, null);
                }
            }
        }

        /// <summary>
        /// Returns true only when this call created the file; the CREATE TABLE IF NOT EXISTS
        /// statements run every time and leave existing tables as they are.
        /// </summary>
        private static bool CreateDatabaseIfNotExists() {
            var hasCreatedDB = false;

            try {
                using (var connection = new SqlConnection(_connectionString)) {
                    // Create database if not exists.
                    if (!File.Exists(_databaseFile)) {
                        connection.CreateDatabase(_databaseFile);
                        hasCreatedDB = true;
                    }

                    // Connect database.
                    connection.Connect();
                    using (var command = new SqlCommand(connection)) {
                        var sqlTick = @"CREATE TABLE IF NOT EXISTS ticks (id integer primary key autoincrement, symbol TEXT NOT NULL, sentDate TEXT NOT NULL, columnData BLOB NOT NULL);";
                        command.ExecuteNonQuery(sqlTick);

                        var sqlRecord = @"CREATE TABLE IF NOT EXISTS records (id integer primary key autoincrement, symbol TEXT NOT NULL, columnData BLOB NOT NULL);";
                        command.ExecuteNonQuery(sqlRecord);
                    }
                }
            }
            catch (Exception error) {
                var message = $"Unable to create database {_connectionString}.";
                error.AssertError(message, null);
            }

            return hasCreatedDB;
        }

        /// <summary>
        /// Lazy iterator: the legacy connection opens when enumeration starts and closes when it
        /// ends or is disposed. The symbol column is passed as the QuoteMessage symbol and rows
        /// with a NULL payload are skipped. Each entity comes back with IsSaved false, so SaveAll
        /// will write it to the new file.
        /// </summary>
        public static IEnumerable<Entities.Recognition> ReadAllOld() {
            using (var connection = new SqlConnection(_connectionStringOld)) {
                connection.Connect();
                using (var command = new SqlCommand(connection)) {
                    var sql = "select id, symbol, sentDate, columnData as Message from ticks;";

                    IDataReader reader = null;
                    try {
                        // If the query fails, the error goes to AssertError, reader stays null and
                        // the row loop is skipped.
                        reader = command.ExecuteReader(sql);
                    }
                    catch (Exception error) {
                        var message = $"Unable to read database {_connectionString}.";
                        error.AssertError(message, null);
                    }

                    if (reader != null) {
                        while (reader.Read()) {
                            var message = reader["Message"];
                            if (message != null && !Convert.IsDBNull(message)) {
                                var senderUserName = reader.GetString(1);
                                // Legacy payloads use AES256 with the legacy key, unlike ReadAll,
                                // which uses EncryptionManager.
                                var vallaria = AES256.Decrypt((byte[])message, ENCRYPTION_KEY_OLD);
                                var v = Entities.Recognition.Parse(new QuoteMessage(vallaria, senderUserName));
                                v.Id = reader.GetInt32(0);
                                v.IsSaved = false;
                                yield return v;
                            }
                        }

                        // This runs only after the last row has been read; if the caller stops
                        // enumerating early, only the using blocks release the command and
                        // connection.
                        try {
                            reader.Close();
                            reader.Dispose();
                        }
                        catch (Exception error) {
                            const string message = "Unable to release dbReader.";
                            error.AssertError(message, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same query as ReadAllOld, but on the current file with the current decryption. Every row
        /// is decrypted and parsed before the owner check, which compares the Owner stored inside
        /// the serialized message, ignoring case. Matching entities carry their row id and IsSaved
        /// true, so passing them back to SaveAll does not insert them again.
        /// </summary>
        public static IEnumerable<Entities.Recognition> ReadAll(string owner) {
            using (var connection = new SqlConnection(_connectionString)) {
                connection.Connect();
                using (var command = new SqlCommand(connection)) {
                    var sql = "select id, symbol, sentDate, columnData as Message from ticks;";

                    IDataReader reader = null;
                    try {
                        reader = command.ExecuteReader(sql);
                    }
                    catch (Exception error) {
                        var message = $"Unable to read database {_connectionString}.";
                        error.AssertError(message, null);
                    }

                    if (reader != null) {
                        while (reader.Read()) {
                            var message = reader["Message"];
                            if (message != null && !Convert.IsDBNull(message)) {
                                var senderUserName = reader.GetString(1);
                                var vallaria = EncryptionManager.DecryptPassword((byte[])message);
                                var v = Entities.Recognition.Parse(new QuoteMessage(vallaria, senderUserName));

                                if (string.Equals(v.Message.Owner, owner, StringComparison.OrdinalIgnoreCase)) {
                                    v.Id = reader.GetInt32(0);
                                    v.IsSaved = true;
                                    yield return v;
                                }
                            }
                        }

                        try {
                            reader.Close();
                            reader.Dispose();
                        }
                        catch (Exception error) {
                            const string message = "Unable to release dbReader.";
                            error.AssertError(message, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only entities with IsSaved false are written, and an empty selection returns without
        /// touching the file. The database is created first because, during migration from the
        /// static constructor, the new file does not exist yet.
        /// </summary>
        public static void SaveAll(IEnumerable<Entities.Recognition> rcgs, string owner) {
            // Select all new rcgs.
            var items = rcgs.Where(it => !it.IsSaved).ToArray();
            if (items.Length > 0) {
                CreateDatabaseIfNotExists();
                try {
                    using (var connection = new SqlConnection(_connectionString)) {
                        // Get connection ready.
                        connection.Connect();
                        using (var transaction = connection.BeginTransaction()) {
                            try {
                                // Rows go in SentDate order, so autoincrement ids follow send
                                // time.
                                foreach (var vallaria in items.OrderBy(it => it.SentDate)) {
                                    using (var command = new SqlCommand(connection)) {
                                        const string sql = "insert into ticks (symbol, sentDate, columnData) values (@Symbol, @SentDate, @Message); ";
                                        command.Transaction = transaction;
                                        // A blank owner is filled from the argument before
                                        // serializing, and that change stays on the entity's
                                        // message.
                                        if (string.IsNullOrWhiteSpace(vallaria.Message.Owner))
                                            vallaria.Message.Owner = owner;
                                        var symbolParameter = new SqlParameter("Symbol", SqlDbType.NVarChar, vallaria.Symbol);
                                        // Fixed-width, zero-padded text with milliseconds, so the
                                        // stored dates sort as text in time order.
                                        var sentDateParameter = new SqlParameter("SentDate", SqlDbType.NVarChar, vallaria.SentDate.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                                        // The payload is QuoteMessage.ToString encrypted by
                                        // EncryptionManager, which is exactly what ReadAll
                                        // decrypts and parses.
                                        var parameter = new SqlParameter("Message", SqlDbType.Binary, EncryptionManager.EncryptPassword(vallaria.Message.ToString()));
                                        command.ExecuteNonQuery(sql, symbolParameter, sentDateParameter, parameter);
                                    }
                                }

                                // Commit changes.
                                transaction.Commit();
                            }
                            catch {
                                // Any failed insert undoes the whole batch and rethrows to the
                                // outer catch.
                                transaction.Rollback();
                                throw;
                            }
                        }
                    }
                }
                catch (Exception error) {
                    var message = $"Unable to update database {_connectionString}.";
                    error.AssertError(message, null);
                    // Returning here skips the flags below, so all selected items stay unsaved and
                    // a later SaveAll will try them again.
                    return;
                }

                // Flags are set only after a successful commit and only on the items selected
                // above.
                foreach (var it in items) {
                    it.IsSaved = true;
                }
            }
        }

        #endregion

    }
}
