/*
 * Base of the business-rule classes: it reads configuration, maps every stored DO type to
 * NHibernate by naming convention, keeps one session factory per company SQLite file, and provides
 * helpers for reading, saving with change history, settings, validation, paging and caching. Data
 * goes through Run: the first Run of a call opens a session and transaction and keeps it in a
 * thread-static field, and nested helpers on that thread reuse it so that everything commits
 * together. The caller's user and database come from the WCF message's auth token through
 * BRSecurity, and fall back to user 0 and the configured default key. The factories, mapping,
 * cache and lock are static and shared by every instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Transient;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Dialect;
using NHibernate.Driver;
using NHibernate.Linq;
using NHibernate.Mapping.ByCode;
using NHibernate.Tool.hbm2ddl;

namespace Mellelix.BRGeneral
{
    // Loads Mono's own SQLite provider from the GAC.
    public class MonoSqliteDriver : ReflectionBasedDriver
    {
        /// <summary>
        /// ReflectionBasedDriver loads the connection and command types by these names.
        /// </summary>
        public MonoSqliteDriver()
            : base("Mono.Data.Sqlite", "Mono.Data.Sqlite", "Mono.Data.Sqlite.SqliteConnection", "Mono.Data.Sqlite.SqliteCommand")
        {
        }

        public override bool UseNamedPrefixInSql => true;

        public override bool UseNamedPrefixInParameter => true;

        public override string NamedPrefix => "@";

        /// <summary>
        /// Tells NHibernate not to keep two readers open on one connection.
        /// </summary>
        public override bool SupportsMultipleOpenReaders => false;
    }

    // Mono's provider reads REAL as float: doubles and decimals get column types that it reads whole.
    public class MonoSqliteDialect : SQLiteDialect
    {
        protected override void RegisterColumnTypes()
        {
            base.RegisterColumnTypes();
            RegisterColumnType(System.Data.DbType.Double, "DOUBLE");
            RegisterColumnType(System.Data.DbType.Decimal, "DECIMAL");
        }
    }

    public class BRBase
    {
        #region Settings

        /// <summary>
        /// Used only when neither SettingOverrides nor the config file has the name.
        /// </summary>
        private static readonly Dictionary<string, string> DefaultSettings = new Dictionary<string, string>
        {
            { "BaseAddress", "http://localhost:8731/Mellelix/" }, { "DataFolder", "Data" }, { "DefaultDatabaseKey", "1" },
            { "BackupFolder", "Backups" }, { "ReportsFolder", "Reports" }, { "SmtpHost", "localhost" }, { "SmtpPort", "2525" },
            { "LicenceServerAddress", "http://localhost:8740/" }, { "UpdateServerAddress", "http://localhost:8741/" }
        };

        // Settings set here win over the config file; the tests run under their own config file.
        public static readonly ConcurrentDictionary<string, string> SettingOverrides = new ConcurrentDictionary<string, string>();

        public static string GetConfigSetting(string name)
        {
            string value;
            if (SettingOverrides.TryGetValue(name, out value))
                return value;
            // A name that appears nowhere gives null.
            return ConfigurationManager.AppSettings[name] ?? (DefaultSettings.TryGetValue(name, out value) ? value : null);
        }

        public static string GetConfigPath(string name)
        {
            // A relative setting is taken under the install directory, while a rooted one stays as
            // it is. A null setting makes Path.Combine throw.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetConfigSetting(name));
        }

        #endregion

        #region Persistence

        private static readonly object _factoryLock = new object();
        /// <summary>
        /// Guarded by _factoryLock, which keeps one factory per database key.
        /// </summary>
        private static readonly Dictionary<int, ISessionFactory> _factories = new Dictionary<int, ISessionFactory>();
        private static HbmMapping _mapping;

        public static bool IsStored(Type type)
        {
            // A stored type is a concrete DOBase with an int property named like the type without
            // its two-letter prefix plus "ID", for example DOCustomer.CustomerID.
            return typeof(DOBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetProperty(type.Name.Substring(2) + "ID", typeof(int)) != null;
        }

        protected static bool IsSimple(Type type)
        {
            // Only these types become columns; lists and references to other objects are not
            // mapped.
            return type.IsValueType || type == typeof(string) || type == typeof(byte[]);
        }

        private static HbmMapping Mapping
        {
            get
            {
                // Built once, on first use, from every stored type in the DataObjects assembly.
                if (_mapping == null)
                {
                    var types = typeof(DOBase).Assembly.GetTypes().Where(IsStored).ToList();
                    var mapper = new ConventionModelMapper();
                    mapper.IsEntity((t, declared) => types.Contains(t));
                    mapper.IsRootEntity((t, declared) => types.Contains(t));
                    mapper.IsPersistentId((m, declared) => m.Name == m.DeclaringType.Name.Substring(2) + "ID");
                    // Every readable and writable simple property except the ID becomes a column.
                    mapper.IsPersistentProperty((m, declared) => m is System.Reflection.PropertyInfo p && p.CanRead && p.CanWrite && IsSimple(p.PropertyType)
                        && m.Name != m.DeclaringType.Name.Substring(2) + "ID");
                    mapper.BeforeMapClass += (inspector, type, map) =>
                    {
                        // The table is named after the type without its prefix, so DOCustomer
                        // becomes Customer, and objects load whole rather than as lazy proxies.
                        map.Table(type.Name.Substring(2));
                        map.Lazy(false);
                        map.Id(type.GetProperty(type.Name.Substring(2) + "ID"), id =>
                        {
                            // The database assigns IDs, and int.MinValue marks an object that is
                            // not yet stored, which is the value New and Duplicate give.
                            id.Generator(Generators.Native);
                            id.UnsavedValue(int.MinValue);
                        });
                    };
                    _mapping = mapper.CompileMappingFor(types);
                }
                return _mapping;
            }
        }

        public static string GetDatabaseFile(int databaseKey)
        {
            // Key 3 gives Company3.db in the data folder.
            return Path.Combine(GetConfigPath("DataFolder"), "Company" + databaseKey + ".db");
        }

        // Opens (and on first use creates and brings up to date) the SQLite file of a company database.
        protected static ISessionFactory GetSessionFactory(int databaseKey)
        {
            // The lock covers the whole opening, so two calls can't both create the same file or
            // factory.
            lock (_factoryLock)
            {
                ISessionFactory factory;
                if (!_factories.TryGetValue(databaseKey, out factory))
                {
                    var file = GetDatabaseFile(databaseKey);
                    // Checked before any connection is made, since SQLite creates the file when it
                    // first connects.
                    var isNew = !File.Exists(file);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    var cfg = new NHibernate.Cfg.Configuration();
                    cfg.DataBaseIntegration(db =>
                    {
                        db.Driver<MonoSqliteDriver>();
                        db.Dialect<MonoSqliteDialect>();
                        // Connections wait up to 30 seconds for a locked database, and Enlist=N
                        // keeps them out of ambient transactions.
                        db.ConnectionString = "Data Source=" + file + ";Default Timeout=30;Enlist=N";
                        // Reserved words used as table or column names are quoted.
                        db.KeywordsAutoImport = Hbm2DDLKeyWords.AutoQuote;
                    });
                    // Plain ADO.NET transactions: Mono's provider refuses to enlist in System.Transactions.
                    cfg.SetProperty(NHibernate.Cfg.Environment.TransactionStrategy, typeof(NHibernate.Transaction.AdoNetTransactionFactory).AssemblyQualifiedName);
                    cfg.AddMapping(Mapping);
                    // Prints no script but applies the update, adding missing tables and columns
                    // to a new or older file.
                    new SchemaUpdate(cfg).Execute(false, true);
                    factory = cfg.BuildSessionFactory();
                    // The factory is stored before seeding, so a call on this thread while seeding
                    // finds it; the lock is re-entrant for the same thread.
                    _factories[databaseKey] = factory;
                    // Only a newly created file gets the starting records, all in one transaction.
                    if (isNew)
                    {
                        using (var session = factory.OpenSession())
                        using (var tx = session.BeginTransaction())
                        {
                            CreateCompanyData(session);
                            tx.Commit();
                        }
                    }
                }
                return factory;
            }
        }

        // Closes a company database, so its file can be copied over or deleted.
        protected static void CloseDatabase(int databaseKey)
        {
            lock (_factoryLock)
            {
                ISessionFactory factory;
                if (_factories.TryGetValue(databaseKey, out factory))
                {
                    // Disposing releases the file; the next GetSessionFactory builds a fresh
                    // factory.
                    factory.Dispose();
                    _factories.Remove(databaseKey);
                }
            }
        }

        // The records that a new company database starts with.
        private static void CreateCompanyData(ISession session)
        {
            // A new database records the current service version and gets an active Admin user
            // whose password is the hash of an empty text.
            session.Save(new DOApplicationSetting { SettingConstant = "DatabaseVersion", SettingValue = GlobalConstants.ServiceVersion });
            session.Save(new DOUser { UserName = "Admin", Password = BRSecurity.HashPassword(""), IsActive = true });
            // Each line holds a two-letter code, one separator and the name, so "FR,France" gives
            // FR and France. A line shorter than three characters throws.
            foreach (var line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lists", "Countries.csv")))
                session.Save(new DOCountry { CountryCode = line.Substring(0, 2), CountryName = line.Substring(3) });
            // The financial and product records are made in the same session, so they commit
            // together with the rest.
            new BRFinancial().CreateCompanyData(session);
            new BRProducts().CreateCompanyData(session);
        }

        protected ISession OpenSession(int databaseKey = 0)
        {
            // A key of zero or below means the caller's database.
            return GetSessionFactory(databaseKey > 0 ? databaseKey : CurrentDatabaseKey).OpenSession();
        }

        /// <summary>
        /// There is one per thread, so work on other threads never picks up this call's session.
        /// </summary>
        [ThreadStatic]
        private static ISession _callSession;

        // Runs the work in the given session's transaction, else in the one already open on this call,
        // else in a new session and transaction (SQLite lets one writer at a time, so a call never opens two).
        protected T Run<T>(ISession session, Func<ISession, T> work, int databaseKey = 0)
        {
            // An explicit session always wins. A call with its own databaseKey never joins the
            // call's session, since that may belong to another database.
            session = session ?? (databaseKey == 0 ? _callSession : null);
            if (session != null)
                return work(session);
            using (var newSession = OpenSession(databaseKey))
            using (var tx = newSession.BeginTransaction())
            {
                // Set so that nested Run calls without a session join this transaction.
                _callSession = newSession;
                try
                {
                    var result = work(newSession);
                    // The commit happens only when the work returns; an exception leaves the
                    // transaction uncommitted, and disposing it rolls it back.
                    tx.Commit();
                    return result;
                }
                finally
                {
                    // Cleared even on failure, so later work on the thread never gets a disposed
                    // session.
                    _callSession = null;
                }
            }
        }

        protected void Run(ISession session, Action<ISession> work, int databaseKey = 0)
        {
            Run<object>(session, s => { work(s); return null; }, databaseKey);
        }

        protected T Get<T>(int id, ISession session = null) where T : DOBase
        {
            // Returns null when no row has the ID.
            return Run(session, s => s.Get<T>(id));
        }

        protected List<T> List<T>(Expression<Func<T, bool>> where = null, ISession session = null) where T : DOBase
        {
            // A null filter returns every row of the type.
            return Run(session, s => (where == null ? s.Query<T>() : s.Query<T>().Where(where)).ToList());
        }

        protected T First<T>(Expression<Func<T, bool>> where, ISession session = null) where T : DOBase
        {
            return Run(session, s => s.Query<T>().Where(where).FirstOrDefault());
        }

        public static int GetID(DOBase item)
        {
            // Reads the ID property found by the naming convention.
            return (int)item.GetType().GetProperty(item.GetType().Name.Substring(2) + "ID").GetValue(item);
        }

        // Inserts a new object (ID int.MinValue, or 0 from a client's own constructor) or updates a stored one.
        protected T Save<T>(T item, ISession session = null) where T : DOBase
        {
            Run(session, s =>
            {
                // Zero or below means new: int.MinValue from New or Duplicate, or 0 from a
                // client's constructor. Saving assigns the database ID to the object.
                if (GetID(item) <= 0)
                    s.Save(item);
                else
                {
                    // Changes are recorded before Merge, while the stored row still holds the old
                    // values.
                    RecordChanges(item, s);
                    s.Merge(item);
                }
            });
            return item;
        }

        // Where each AuditChangeEntityKey's value is; its changes are kept.
        protected static readonly string[] AuditedFields =
        {
            "DOCustomer.CustomerCode", "DOCustomer.CustomerName", "DOCustomer.CreditLimit", "DOProduct.ProductCode", "DOProduct.Description", "DOProduct.CostPrice",
            "DOStaffMember.StaffCode", "DOStaffMember.FirstName", "DOFixedAsset.AssetCode", "DOFixedAsset.Description", "DOFixedAsset.FixedAssetLocationID"
        };

        private static void RecordChanges(DOBase item, ISession s)
        {
            // Takes each audited entry for this type; the entry's index is the
            // AuditChangeEntityKey value.
            foreach (var key in Enumerable.Range(0, AuditedFields.Length).Where(k => AuditedFields[k].StartsWith(item.GetType().Name + ".")))
            {
                var property = AuditedFields[key].Split('.')[1];
                // Without a stored row the item itself is compared, so old equals new and nothing
                // is recorded. Values compare as text, so a CreditLimit changed from 1000 to 1500
                // records "1000" and "1500".
                string old = Convert.ToString(Value(s.Get(item.GetType(), GetID(item)) ?? item, property)), now = Convert.ToString(Value(item, property));
                if (old != now)
                    s.Save(New<DOAuditChange>(c =>
                    {
                        // The type name without its prefix must also be a MellelixEntity name, or
                        // Enum.Parse throws.
                        c.Entity = (MellelixEntity)Enum.Parse(typeof(MellelixEntity), item.GetType().Name.Substring(2)); c.EntityID = GetID(item); c.ChangeKey = (AuditChangeEntityKey)key;
                        c.OldValue = old; c.NewValue = now; c.UserID = CurrentUserID; c.ChangedDate = DateTime.Now;
                    }));
            }
        }

        // Saves a parent's whole list of children with its ID in the named property; the stored ones no longer listed are
        // deleted where isListed picks them (none where a call of their own deletes them).
        protected void SaveChildren<T>(IEnumerable<T> children, string parentProperty, int parentID, ISession session = null, Func<T, bool> isListed = null) where T : DOBase
        {
            // A null list changes nothing, while an empty list deletes every stored child that
            // isListed allows.
            if (children == null)
                return;
            // New children have IDs of zero or below, which match no stored row, so only stored
            // children can be kept.
            var kept = children.Select(GetID).ToList();
            // Stored children whose IDs are not in the list are deleted before the listed ones are
            // saved.
            Run(session, s => s.CreateQuery("from " + typeof(T).Name + " where " + parentProperty + " = :id").SetParameter("id", parentID).List<T>()
                .Where(c => !kept.Contains(GetID(c)) && (isListed?.Invoke(c) ?? true)).ToList().ForEach(s.Delete));
            foreach (var child in children)
            {
                // The parent ID is set on every child, so new children get it before they are
                // inserted.
                child.GetType().GetProperty(parentProperty).SetValue(child, parentID);
                // Each child goes through Save, so changed children get change history as well.
                Save(child, session);
            }
        }

        protected void Delete<T>(int id, ISession session = null) where T : DOBase
        {
            Run(session, s =>
            {
                // A missing ID is ignored.
                var item = s.Get<T>(id);
                if (item != null)
                    s.Delete(item);
            });
        }

        // A new, unsaved object: ID int.MinValue and, where it has the property, active.
        protected static T New<T>(Action<T> init = null, Type type = null) where T : DOBase
        {
            type = type ?? typeof(T);
            var item = (T)Activator.CreateInstance(type);
            // Types without an ID or an IsActive property skip those steps; init runs last, so it
            // can override both.
            type.GetProperty(type.Name.Substring(2) + "ID")?.SetValue(item, int.MinValue);
            type.GetProperty("IsActive")?.SetValue(item, true);
            init?.Invoke(item);
            return item;
        }

        // An unsaved shallow copy.
        protected static T Duplicate<T>(T item) where T : DOBase
        {
            // MemberwiseClone is called through reflection because it is protected, so the copy
            // shares lists and other references with the original. The ID is reset so that Save
            // inserts it.
            var copy = (T)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(item, null);
            copy.GetType().GetProperty(copy.GetType().Name.Substring(2) + "ID").SetValue(copy, int.MinValue);
            return copy;
        }

        protected bool Exists<T>(Expression<Func<T, bool>> where, ISession session = null) where T : DOBase
        {
            return Run(session, s => s.Query<T>().Any(where));
        }

        #region Settings and audit numbers

        protected string GetSetting(string constant, ISession session = null)
        {
            // Null when the setting is not stored.
            return Run(session, s => s.Query<DOApplicationSetting>().FirstOrDefault(x => x.SettingConstant == constant)?.SettingValue);
        }

        protected void SetSetting(string constant, object value, ISession session = null)
        {
            Run(session, s =>
            {
                var setting = s.Query<DOApplicationSetting>().FirstOrDefault(x => x.SettingConstant == constant) ?? new DOApplicationSetting { SettingConstant = constant };
                // Dates keep only their day, as yyyy-MM-dd, and other values use the invariant
                // culture, so 12.5 is stored as "12.5".
                setting.SettingValue = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture);
                // Save inserts the setting when its ID is zero or below and updates the stored row
                // otherwise.
                Save(setting, s);
            });
        }

        protected DateTime GetSettingDate(string constant, ISession session = null)
        {
            var value = GetSetting(constant, session);
            // A missing setting gives GlobalConstants.MinimumDate.
            return value == null ? GlobalConstants.MinimumDate : DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A missing number counts as 0.
        /// </summary>
        protected int GetAuditNum(AuditNumType type, ISession session = null) => int.Parse(GetSetting("AuditNum." + type, session) ?? "0");

        // Hands out the next audit number of the type.
        protected int NextAuditNum(AuditNumType type, ISession session = null)
        {
            // Reading and writing in one transaction keeps the numbers within a call consecutive.
            return Run(session, s =>
            {
                var next = GetAuditNum(type, s) + 1;
                SetSetting("AuditNum." + type, next, s);
                return next;
            });
        }

        #endregion

        protected List<int> GetGroupMemberIDs(int securityGroupID) => List<DOSecurityUserGroup>(x => x.SecurityGroupID == securityGroupID).Select(x => x.UserID).ToList();

        /// <summary>
        /// Reads the property by name through reflection.
        /// </summary>
        protected static object Value(object item, string property) => item.GetType().GetProperty(property).GetValue(item);

        /// <summary>
        /// Loads every row and compares with Equals in memory. The item's own ID is excluded, so
        /// saving an existing record doesn't clash with itself, and scope narrows the rows
        /// compared.
        /// </summary>
        protected bool IsUnique<T>(string property, object value, int id, Func<T, bool> scope = null) where T : DOBase =>
            !List<T>().Any(x => Equals(Value(x, property), value) && GetID(x) != id && (scope == null || scope(x)));

        // Checks that the named text property of the item is filled and unique (within the scope).
        protected bool ValidateUnique<T>(T item, string property, bool suppressExceptions, Func<T, bool> scope = null) where T : DOBase
        {
            // A property that is not a string gives null here and fails as empty.
            var value = Value(item, property) as string;
            if (string.IsNullOrWhiteSpace(value))
                return Fail(suppressExceptions, "The " + typeof(T).Name.Substring(2) + " needs a " + property + ".");
            // For example, "The RoutineName Daily is already in use."
            return IsUnique(property, value, GetID(item), scope) || Fail(suppressExceptions, "The " + property + " " + value + " is already in use.");
        }

        // True when a stored record points at the ID; use is "class.property".
        protected bool IsUsed(string use, int id) =>
            Run(null, s => s.CreateQuery("select count(*) from " + use.Replace(".", " where ") + " = :id").SetParameter("id", id).UniqueResult<long>() > 0);

        // Runs work on a command of the SQL, as given, in the call's transaction.
        protected T Execute<T>(string sql, Func<IDbCommand, T> work) => Run(null, s =>
        {
            // The command is made on the call's session connection, so it runs while Run's
            // transaction is open.
            using (var command = s.Connection.CreateCommand())
            {
                command.CommandText = sql;
                return work(command);
            }
        });

        protected static DataTable Load(IDataReader reader)
        {
            var table = new DataTable();
            using (reader)
                table.Load(reader);
            return table;
        }

        protected static MemoryStream ReadChunk(string file, int chunksize, long offset)
        {
            using (var stream = File.OpenRead(file))
            {
                // The length is clamped to what is left: a 1000-byte file at offset 900 with a
                // chunk of 256 gives 100 bytes, and an offset past the end gives none.
                var buffer = new byte[Math.Max(0, Math.Min(chunksize, stream.Length - offset))];
                stream.Seek(offset, SeekOrigin.Begin);
                stream.Read(buffer, 0, buffer.Length);
                return new MemoryStream(buffer);
            }
        }

        /// <summary>
        /// An active item is shown when includeActive is set, and an inactive one when
        /// includeInactive is set.
        /// </summary>
        protected static bool IsShown(bool isActive, bool includeActive, bool includeInactive) => isActive ? includeActive : includeInactive;

        /// <summary>
        /// Both bounds are inclusive and compared ordinally, and an empty bound is open. With "A"
        /// to "B", "B" is in but "Ba" is out.
        /// </summary>
        protected static bool InRange(string value, string from, string to) =>
            (string.IsNullOrEmpty(from) || string.CompareOrdinal(value, from) >= 0) && (string.IsNullOrEmpty(to) || string.CompareOrdinal(value, to) <= 0);

        // True when the filter is empty or one of the texts holds it.
        protected static bool Matches(string filter, params string[] texts) => string.IsNullOrEmpty(filter) || texts.Any(t => t?.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0);

        protected static List<T> Page<T>(IEnumerable<T> items, int pageIndex, int pageSize, out long totalPageCount)
        {
            var list = items.ToList();
            // Rounds up: 25 items with a page size of 10 give 3 pages, and page index 2 returns 5
            // items. A size of zero or below returns everything and counts as one page.
            totalPageCount = pageSize > 0 ? (list.Count + pageSize - 1) / pageSize : 1;
            return pageSize > 0 ? list.Skip(pageIndex * pageSize).Take(pageSize).ToList() : list;
        }

        protected static void Require(bool condition, string message)
        {
            // Throws InvalidOperationException with the message.
            if (!condition)
                throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Returns false only when suppressed, so callers can write a check followed by ||
        /// Fail(...).
        /// </summary>
        protected static bool Fail(bool suppressExceptions, string message)
        {
            if (!suppressExceptions)
                throw new InvalidOperationException(message);
            return false;
        }

        #endregion

        #region Current call

        // The session of the caller's auth token, or null outside a WCF call.
        protected static DOUserSession CurrentUserSession
        {
            get
            {
                object key;
                var context = OperationContext.Current;
                // Outside a WCF call, or when the message has no token, there is no session.
                if (context == null || !context.IncomingMessageProperties.TryGetValue("AuthTokenKey", out key))
                    return null;
                // The token must be a Guid.
                return BRSecurity.FindSession((Guid)key);
            }
        }

        protected static int CurrentDatabaseKey
        {
            // Without a session the configured DefaultDatabaseKey is used, which defaults to "1".
            get { return CurrentUserSession?.DatabaseKey ?? int.Parse(GetConfigSetting("DefaultDatabaseKey")); }
        }

        protected static int CurrentUserID
        {
            // 0 when there is no session.
            get { return CurrentUserSession?.UserID ?? 0; }
        }

        #endregion

        #region Cache

        /// <summary>
        /// Keys are prefixed with the database key, so each company has its own entries.
        /// </summary>
        protected static readonly ConcurrentDictionary<string, object> Cache = new ConcurrentDictionary<string, object>();

        protected T Cached<T>(string key, Func<T> load)
        {
            // GetOrAdd may run load more than once under a race, but only one result is kept. An
            // entry stays until ClearCache removes it.
            return (T)Cache.GetOrAdd(CurrentDatabaseKey + ":" + key, k => load());
        }

        // Clears one cached entry of every database, or all of them when key is null or empty.
        public void ClearCache(string key)
        {
            // Matches by the suffix ":" plus the key, so "Tax" removes "1:Tax" and "2:Tax".
            foreach (var cacheKey in Cache.Keys.Where(k => string.IsNullOrEmpty(key) || k.EndsWith(":" + key)))
            {
                object removed;
                Cache.TryRemove(cacheKey, out removed);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing; a call that returns shows that the service answers.
        /// </summary>
        public void Ping()
        {
        }
    }
}
