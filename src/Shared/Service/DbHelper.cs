/*
 * Wraps one async SQLite connection opened on math.db3, in the folder that the platform's
 * IFileHelper reports, and offers it to the app through the static DB property. The constructor
 * blocks until the MessageListItem table exists, so queries made after it find the table.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Math.Shared.Interface;
using Math.Shared.Model;
using SQLite;
using Xamarin.Forms;

namespace Math.Shared.Service
{
    /// <summary>
    /// The app's local SQLite database, at the path that the platform's IFileHelper gives.
    /// </summary>
    public class DbHelper
    {
        public static DbHelper DB { get; set; }

        readonly SQLiteAsyncConnection _connection;

        public DbHelper()
        {
            _connection = new SQLiteAsyncConnection(DependencyService.Get<IFileHelper>().GetDbFilePath("math.db3"));
            _connection.CreateTableAsync<MessageListItem>().Wait();
        }

        /// <summary>
        /// Rows are keyed on their primary key; a MessageListItem whose SessionId is already stored
        /// replaces that row rather than adding a second one.
        /// </summary>
        public Task<int> InsertOrUpdate(object item) => _connection.InsertOrReplaceAsync(item);

        public Task<int> UpdateData(object item) => _connection.UpdateAsync(item);

        public Task<int> DeleteData(object item) => _connection.DeleteAsync(item);

        public Task<List<MessageListItem>> GetUserMessageList(string userId, int appType)
        {
            return _connection.Table<MessageListItem>().Where(x => x.ToUserId == userId && x.AppType == appType).ToListAsync();
        }
    }
}
