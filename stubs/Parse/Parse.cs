// Stand-in for the Parse backend: objects, queries and users kept in memory for the run.
// ParseClient.Initialize starts a new, empty backend.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseClient
    {
        internal static List<ParseObject> Saved = new List<ParseObject>();
        static DateTime lastCreated;

        public static void Initialize(string applicationId, string dotnetKey)
        {
            // Both keys are ignored.
            Saved.Clear();
            ParseUser.CurrentUser = null;
        }

        internal static DateTime NextCreatedAt()
        {
            DateTime now = DateTime.UtcNow;
            lastCreated = now > lastCreated ? now : lastCreated.AddTicks(1);
            return lastCreated;
        }
    }

    public class ParseObject
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
        public DateTime? CreatedAt { get; private set; }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public T Get<T>(string key)
        {
            object value = values[key];
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
        }

        internal IComparable SortKey(string key)
        {
            object value;
            if (key == "createdAt")
            {
                return CreatedAt.Value;
            }
            // Sorting works only on createdAt and numeric fields here. A missing field counts as 0
            // and a non-numeric string throws, while Parse also orders strings and dates.
            return values.TryGetValue(key, out value) ? Convert.ToDouble(value) : 0.0;
        }

        public virtual Task SaveAsync()
        {
            // Only the first save records the object. Queries return this same instance, so later
            // changes show without another save, unlike Parse, where unsaved edits stay local.
            if (CreatedAt == null)
            {
                CreatedAt = ParseClient.NextCreatedAt();
                ParseClient.Saved.Add(this);
            }
            return Task.CompletedTask;
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        string className;
        string orderKey;
        int limit = 100;

        public ParseQuery(string className)
        {
            this.className = className;
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            ParseQuery<T> query = (ParseQuery<T>)MemberwiseClone();
            query.orderKey = key;
            return query;
        }

        public ParseQuery<T> Limit(int count)
        {
            ParseQuery<T> query = (ParseQuery<T>)MemberwiseClone();
            query.limit = count;
            return query;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            IEnumerable<T> found = ParseClient.Saved.Where(o => o.ClassName == className).OfType<T>();
            if (orderKey != null)
            {
                found = found.OrderByDescending(o => o.SortKey(orderKey));
            }
            return Task.FromResult<IEnumerable<T>>(found.Take(limit).ToList());
        }
    }

    public class ParseUser : ParseObject
    {
        public ParseUser() : base("_User")
        {
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsAuthenticated { get { return this == CurrentUser; } }

        public static ParseUser CurrentUser { get; internal set; }

        public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>("_User"); } }

        static ParseUser Find(string username)
        {
            return ParseClient.Saved.OfType<ParseUser>().FirstOrDefault(u => u.Username == username);
        }

        public Task SignUpAsync()
        {
            // No password is required here, unlike Parse, which refuses a sign-up without one.
            if (string.IsNullOrEmpty(Username) || Find(Username) != null)
            {
                return Task.FromException(new InvalidOperationException("Username " + Username + " is already taken."));
            }
            base.SaveAsync();
            CurrentUser = this;
            return Task.CompletedTask;
        }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            ParseUser user = Find(username);
            if (user == null || user.Password != password)
            {
                return Task.FromException<ParseUser>(new InvalidOperationException("Invalid login parameters."));
            }
            CurrentUser = user;
            return Task.FromResult(user);
        }

        public static void LogOut()
        {
            CurrentUser = null;
        }

        public override Task SaveAsync()
        {
            if (CreatedAt == null)
            {
                return Task.FromException(new InvalidOperationException("A user is saved by SignUpAsync first."));
            }
            return Task.CompletedTask;
        }

        public Task<ParseUser> FetchAsync()
        {
            return CreatedAt == null ? Task.FromException<ParseUser>(new InvalidOperationException("Object not found.")) : Task.FromResult(this);
        }
    }
}
