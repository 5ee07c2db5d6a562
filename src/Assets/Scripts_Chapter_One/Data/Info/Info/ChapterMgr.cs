/*
 * Holds the player's story progress list and bookmark list as a singleton. Each list is loaded
 * from storage through GameTool, and every change is saved back at once. InitProgress and
 * InitBookMarkProgress must run before the matching getters, because only some methods check for a
 * missing store. When a read returns nothing, each list starts from a fresh empty manager.
 * Progress entries record a decide id and the button chosen, and bookmarks record a dialog index
 * and a date string.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using cybeZo;

namespace Assets.Scripts_Chapter_One.Data.Info.Info
{
    class ChapterMgr : TSingleton<ChapterMgr>, IDisposable
    {
        /// <summary>
        /// Null until InitProgress runs; IsHaveProgress, GetProgressById and AddProgress tolerate
        /// that, the other progress members do not.
        /// </summary>
        private GameProgressMgr _gameProgressMgr;
        private BookMarkProgressMgr _bookMarkProgress;

        public void Dispose()
        {

        }

        public void InitProgress()
        {
            _gameProgressMgr = null;
            _gameProgressMgr = GameTool.ReadGame();
            // Falls back to an empty manager when nothing is read, so after this call the store is
            // never null.
            if (_gameProgressMgr == null)
            {
                _gameProgressMgr = new GameProgressMgr();
            }
        }

        public int ProgressCount
        {
            get
            {
                return _gameProgressMgr.GameProgresses.Count;
            }
        }

        public bool IsHaveProgress()
        {
            if (_gameProgressMgr == null || _gameProgressMgr.GameProgresses.Count == 0)
            {
                return false;
            }
            return true;
        }

        public Progress GetProgressByIndex(int index)
        {
            // index is 1-based: index 1 returns the first entry, and with 3 entries index 4 gives
            // null.
            if (index - 1 < _gameProgressMgr.GameProgresses.Count)
            {
                return _gameProgressMgr.GameProgresses[index-1];
            }
            return null;
        }

        public Progress GetLastProgress()
        {
            int count = _gameProgressMgr.GameProgresses.Count;
            if (count > 0)
            {
                // The newest entry is last, since AddProgress only appends.
                return _gameProgressMgr.GameProgresses[count - 1];
            }
            return null;
        }

        public Progress GetProgressById(int id)
        {
            if (_gameProgressMgr == null)
            {
                return null;
            }
            // Returns the first entry whose DecideId matches, or null when none does.
            return _gameProgressMgr.GameProgresses.Find(delegate(Progress data)
                    {
                        return data.DecideId == id;
                    });
        }

        public GameProgressMgr ProgressMgr
        {
            get { return _gameProgressMgr; }
        }

        public void RemoveSameProgress(int currentid)
        {
            Progress prg = GetProgressById (currentid);
            if (prg != null)
            {
                return; 
            }
        }

        public void AddProgress(int currentid, int select)
        {
            if (_gameProgressMgr == null)
            {
                return;
            }
            RemoveSameProgress(currentid);
            Progress prg = new Progress();
            prg.DecideId = currentid;
            prg.SelectButton = select;
            _gameProgressMgr.GameProgresses.Add(prg);
            // Saved right away so the stored progress always mirrors the list.
            GameTool.SaveGame(_gameProgressMgr);
        }

        public void SaveProgress()
        {
            GameTool.SaveGame(_gameProgressMgr);
        }

        public void InitBookMarkProgress()
        {
            _bookMarkProgress = GameTool.ReadBookMark();
            if (_bookMarkProgress == null)
            {
                _bookMarkProgress = new BookMarkProgressMgr();
            }
        }

        public List<BookMarFlag> GetBookMarkList()
        {
            return _bookMarkProgress.BookMarkProgress;
        }

        public BookMarFlag AddMarkBookProgress(int dialogindex)
        {
            BookMarFlag bookmark = new BookMarFlag();
            bookmark.DialogboxOrder = dialogindex;
            // Date only, unpadded, as year.month.day.
            bookmark.strTime = DateTime.Now.Year.ToString() + "." + DateTime.Now.Month.ToString() + "." + DateTime.Now.Day.ToString();
            // No duplicate check here: the same dialog index can be bookmarked twice, and lookups
            // then return the first one.
            _bookMarkProgress.BookMarkProgress.Add(bookmark);
            GameTool.SaveBookMark(_bookMarkProgress);
            return bookmark;
        }

        public BookMarFlag FindBookMarFlagByIndex(int dialogindex)
        {
            BookMarFlag bookmark =_bookMarkProgress.BookMarkProgress.Find(delegate(BookMarFlag data)
                {
                    return data.DialogboxOrder == dialogindex;
                });
            if (bookmark != null)
            {
                return bookmark;
            }
            return null;
        }

        public void SaveMarkBookProgress()
        {
            GameTool.SaveBookMark(_bookMarkProgress);
        }

        public void RemoveMarkBookProgress(int dialogindex)
        {
            BookMarFlag bookmark = FindBookMarFlagByIndex(dialogindex);
            if (bookmark != null)
            {
                _bookMarkProgress.BookMarkProgress.Remove(bookmark);
                GameTool.SaveBookMark(_bookMarkProgress);
            }
            else
            {
                // Unlike the find method, removing a bookmark that is not there throws.
                throw new Exception("RemoveMarkBookProgress flg is null");
            }
        }
    }
}
