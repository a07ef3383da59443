/*
 * Stores news items in a SQLite table and inserts one only when no existing row matches it.
 */
using WelviVan.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelviVan.Helpers
{
    public class Database
    {
        public static SQLiteAsyncConnection _database;

        public Database(string dbPath)
        {
            // The connection is static, so every instance shares the most recently opened one; the
            // table is created synchronously before the constructor returns.
            _database = new SQLiteAsyncConnection(dbPath, true);
            _database.CreateTableAsync<SaveNewsModel>().Wait();
            Console.WriteLine(dbPath);
        }

        public async Task<bool> SaveNews(SaveNewsModel news)
        {
            bool TransInFlag = false;
            List<SaveNewsModel> _notes = _database.Table<SaveNewsModel>().ToListAsync().Result;

            // Duplicates are searched in memory over all rows by student, course, teacher, news
            // text, publish date and read flag; true means a row was inserted.
            var _entry = (from a in _notes
                          where a.StuRefNum == news.StuRefNum && a.CourseInfo == news.CourseInfo && a.TeacherName == news.TeacherName &&
                          a.TeacherEmail == news.TeacherEmail && a.ClassNews == news.ClassNews && a.PublishDate == news.PublishDate && a.IsRead == news.IsRead
                          select a).FirstOrDefault();
            if (_entry == null)
            {
                await _database.InsertAsync(news);
                TransInFlag = true;
            }
            return TransInFlag;
        }
    }
}
