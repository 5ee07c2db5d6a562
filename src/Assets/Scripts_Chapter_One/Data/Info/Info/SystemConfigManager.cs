/*
 * Keeps the game's settings and chapter progress as named integer entries in one list, held in a
 * singleton. Init loads the list through GameTool.ReadSystemConfig. If that gives null,
 * FistInitData builds default entries and saves them. Getters find an entry by name and read its
 * int. SetState changes one entry and writes the whole store back at once. Chapter progress lives
 * in two entries that SetChapterDone advances. The life flag is kept only in memory and never
 * saved.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Tools;
using cybeZo;
using Assets.Scripts_Chapter_One.Data.Cache;
using Assets.Scripts_Chapter_One.Tools;
using UnityEngine;

namespace Assets.Scripts_Chapter_One.Data.Info.Info
{
    class SystemConfigManager : TSingleton<SystemConfigManager>, IDisposable
    {
        /// <summary>
        /// State_Open is 0 and State_Close is 1, so an entry created without an explicit state
        /// starts as open.
        /// </summary>
        public enum ConfigState
        {
            State_Open,
            State_Close,
        }

        
        /// <summary>
        /// Stored as its int value in the Chapter entry: Chapter_Null 0, Chapter_One 1, Chapter_Two
        /// 2.
        /// </summary>
        public enum ConfigChapter
        {
            Chapter_Null,
            Chapter_One,
            Chapter_Two,
        }

        /// <summary>
        /// Stored in the Chapter_OneDone and Chapter_TwoDone entries; Chapter_NotOpen is 0.
        /// </summary>
        public enum ConfigChapterState
        {
            Chapter_NotOpen,
            Chapter_Open,
            Chapter_Finish,
        }

        public enum ConfigLifeState
        {
            State_NotLife,
            State_Life,
        }

        /// <summary>
        /// The stConfig constants are the entry names used for every lookup and write.
        /// </summary>
        public const string stConfig_Music = "Music";

        public const string stConfig_Sound = "Sound";

        public const string stConfig_Quick = "Quick";

        public const string stConfig_Pass = "Pass";

       public const string stConfig_FirstLogin = "FirstLogin";

        public const string stConfig_Chapter = "Chapter";

        public const string stConfig_ChapterOne_Done = "Chapter_OneDone";

        public const string stConfig_ChapterTwo_Done = "Chapter_TwoDone";

       public const string stConfig_OpenApp = "OpenApp";

        /// <summary>
        /// Null until Init runs. The getters check for null, but SetState does not, so Init must
        /// come before any setter.
        /// </summary>
        SystemConfigMgr m_SystemMgr;

        public void Dispose()
        {
        }

        public void Init()
        {
            m_SystemMgr = GameTool.ReadSystemConfig();
            if (m_SystemMgr == null)
            {
                Debug.Log("---------SystemMgr Init fail");
                FistInitData();
                }
            else
            {
                Debug.Log("---------SystemMgr Init Success");
            }

        }

        /// <summary>
        /// A name with no entry makes data null and the assignment throws. Each successful call
        /// saves the full store right away.
        /// </summary>
        public void SetState(string stype, int state)
        {
            SystemConfigData data = m_SystemMgr.ListSystemConfig.Find(
                (SystemConfigData oData) =>
                {
                    return oData.name == stype;
                });
            data.state = state;
            GameTool.SaveSystemConfig(m_SystemMgr);

        }

        public bool GetState(string stype)
        {
            if (m_SystemMgr == null || m_SystemMgr.ListSystemConfig == null)
            {
                return false;
            }

            SystemConfigData data = m_SystemMgr.ListSystemConfig.Find((SystemConfigData configdata) =>
            {
                return configdata.name == stype;
            });

            if (data != null)
            {
                // Only state 0 reads as true. Any other value, such as the 1 given to Pass by
                // default, reads as false.
                return data.state == (int)ConfigState.State_Open ? true : false;
            }
            throw new Exception("SystemConfigData " + stype + "cannot find");
        }

        /// <summary>
        /// Returns the raw stored int, or -1 when the store is not loaded. A chapter-state caller
        /// then casts -1 to a value the enum does not name.
        /// </summary>
        public int GetOnlyState(string stype)
        {
            if (m_SystemMgr == null || m_SystemMgr.ListSystemConfig == null)
            {
                return -1;
            }

            SystemConfigData data = m_SystemMgr.ListSystemConfig.Find((SystemConfigData configdata) =>
            {
                return configdata.name == stype;
            });

            if (data != null)
            {
                return data.state;
            }
            throw new Exception("SystemConfigData " + stype + "cannot find");
        }

        /// <summary>
        /// Appends nine entries, and those without a state start at 0. TestOpen then sets the final
        /// defaults: Music, Sound and FirstLogin open; Quick closed; Pass 1; Chapter is
        /// Chapter_One; chapter one open, chapter two not open; OpenApp closed. Called on a store
        /// that already has entries, it appends a second set, and Find still returns the first
        /// entry for each name.
        /// </summary>
        public void FistInitData()
        {
            if (m_SystemMgr == null)
            {
                m_SystemMgr = new SystemConfigMgr();
            }

            // A new SystemConfigMgr always has a list from its field initializer, so this check
            // only matters for a loaded store whose list is null.
            if (m_SystemMgr.ListSystemConfig != null)
            {
                SystemConfigData data = new SystemConfigData() { name = SystemConfigManager.stConfig_Music };
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_Sound };
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_Quick, state = (int)ConfigState.State_Close };
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_Pass,state = 1 };
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_FirstLogin };
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_Chapter,state = (int)ConfigChapter.Chapter_One };
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_ChapterOne_Done, state = (int)ConfigChapterState.Chapter_Open};
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_ChapterTwo_Done};
                m_SystemMgr.ListSystemConfig.Add(data);
                data = new SystemConfigData() { name = SystemConfigManager.stConfig_OpenApp,state = (int)ConfigState.State_Close};
                m_SystemMgr.ListSystemConfig.Add(data);

                TestOpen();

                GameTool.SaveSystemConfig(m_SystemMgr);
            }
        }

       /// <summary>
       /// Overwrites most states with their start values. Pass and OpenApp keep whatever they
       /// already hold.
       /// </summary>
       private  void TestOpen()
        {
           if (m_SystemMgr != null && m_SystemMgr.ListSystemConfig != null)
           {
               System.Collections.IEnumerator enumerator = m_SystemMgr.ListSystemConfig.GetEnumerator();
               while (enumerator != null && enumerator.MoveNext())
               {

                   // The list holds only SystemConfigData, so this cast yields the entry itself.
                   SystemConfigData data = enumerator.Current as SystemConfigData;
                   switch (data.name)
                   {
                       case stConfig_Music:
                           data.state = (int)ConfigState.State_Open;
                           break;
                       case stConfig_Sound:
                           data.state = (int)ConfigState.State_Open;
                           break;
                       case stConfig_Quick:
                           data.state =(int)ConfigState.State_Close;
                           break;
                       case stConfig_Pass:
                           break;
                       case stConfig_FirstLogin:
                           data.state = (int)ConfigState.State_Open;
                           break;
                       case stConfig_Chapter:
                           data.state = (int)ConfigChapter.Chapter_One;
                           break;
                       case stConfig_ChapterOne_Done:
                           data.state = (int)ConfigChapterState.Chapter_Open;
                           break;
                       case stConfig_ChapterTwo_Done:
                           data.state = (int)ConfigChapterState.Chapter_NotOpen;
                           break;
                       case stConfig_OpenApp:
                           break;
                   }
               }
           }
        }

        /// <summary>
        /// Restores audio, quick-read and first-login settings. Chapter, chapter progress, Pass and
        /// OpenApp are kept, and the store is saved either way.
        /// </summary>
        public void ResetConfig()
        {
            if (m_SystemMgr != null && m_SystemMgr.ListSystemConfig != null)
            {
                System.Collections.IEnumerator enumerator = m_SystemMgr.ListSystemConfig.GetEnumerator();
                while (enumerator != null && enumerator.MoveNext())
                {

                    SystemConfigData data = enumerator.Current as SystemConfigData;
                    switch (data.name)
                    {
                        case stConfig_Music:
                            data.state = (int)ConfigState.State_Open;
                            break;
                        case stConfig_Sound:
                            data.state = (int)ConfigState.State_Open;
                            break;
                        case stConfig_Quick:
                            data.state = (int)ConfigState.State_Close;
                            break;
                        case stConfig_Pass:
                            break;
                        case stConfig_FirstLogin:
                            data.state = (int)ConfigState.State_Open;
                            break;
                        case stConfig_Chapter:
                            break;
                        case stConfig_ChapterOne_Done:
                            break;
                        case stConfig_ChapterTwo_Done:
                            break;
                        case stConfig_OpenApp:
                            break;
                    }
                }

            }

            GameTool.SaveSystemConfig(m_SystemMgr);
        }
        //快捷阅读
        public bool GetQuickRead()
        {
            return GetState(stConfig_Quick);
        }

        /// <summary>
        /// Maps true to State_Open and false to State_Close. The music, sound and first-login
        /// setters below follow the same pattern.
        /// </summary>
        public void SetQuickRead(bool b)
        {
            if (b == true)
            {
                SetState(stConfig_Quick, (int)ConfigState.State_Open);
            }
            else
            {
                SetState(stConfig_Quick, (int)ConfigState.State_Close);
            }
        }


        //音乐
        public bool GetMusic()
        {
            return GetState(stConfig_Music);
        }

        public void SetMusic(bool b)
        {
            if (b == true)
            {
                SetState(stConfig_Music, (int)ConfigState.State_Open);
            }
            else
            {
                SetState(stConfig_Music, (int)ConfigState.State_Close);
            }
        }
        //音效

        public bool GetSound()
        {
            return GetState(stConfig_Sound);
        }

        public void SetSound(bool b)
        {
            if (b == true)
            {
                SetState(stConfig_Sound, (int)ConfigState.State_Open);
            }
            else
            {
                SetState(stConfig_Sound, (int)ConfigState.State_Close);
            }
        }

        public bool GetFirstLogin()
        {
            return GetState(stConfig_FirstLogin);
        }

        public void SetFirstLogin(bool b)
        {
            if (b == true)
            {
                SetState(stConfig_FirstLogin, (int)ConfigState.State_Open);
            }
            else
            {
                SetState(stConfig_FirstLogin, (int)ConfigState.State_Close);
            }
        }

        /// <summary>
        /// Returns Chapter_Null when the store is not loaded and throws when it has no Chapter
        /// entry. Otherwise the stored int is cast directly to the enum.
        /// </summary>
        public ConfigChapter GetChapter()
        {
            if (m_SystemMgr == null || m_SystemMgr.ListSystemConfig == null)
            {
                return ConfigChapter.Chapter_Null;
            }

            SystemConfigData data = m_SystemMgr.ListSystemConfig.Find((SystemConfigData configdata) =>
            {
                return configdata.name == stConfig_Chapter;
            });

            if (data != null)
            {
                return (ConfigChapter)data.state;
            }
            throw new Exception("ConfigChapter cannot find");
        }

        public void SetChapter(ConfigChapter type)
        {
            SetState(stConfig_Chapter, (int)type);
        }

        public bool IsChapterOne()
        {
            ConfigChapter type =  GetChapter();
            return type == ConfigChapter.Chapter_One ? true : false;
        }

        /// <summary>
        /// Finishing chapter one marks it finished and opens chapter two. Finishing chapter two
        /// only marks itself finished. Chapter_Null changes nothing, and the current chapter entry
        /// is never moved.
        /// </summary>
        public void SetChapterDone()
        {
            ConfigChapter chapter = GetChapter();
            if (ConfigChapter.Chapter_One == chapter)
            {
                SetState(stConfig_ChapterOne_Done, (int)ConfigChapterState.Chapter_Finish);
                SetState(stConfig_ChapterTwo_Done, (int)ConfigChapterState.Chapter_Open);
            }
            else if (ConfigChapter.Chapter_Two == chapter)
            {
                SetState(stConfig_ChapterTwo_Done, (int)ConfigChapterState.Chapter_Finish);
            }
        }

        /// <summary>
        /// Throws for Chapter_Null, unlike IsChapterDone, which returns false for it.
        /// </summary>
        public ConfigChapterState GetChpaterState(ConfigChapter type)
        {
            if (type == ConfigChapter.Chapter_One)
            {
                return (ConfigChapterState)GetOnlyState(stConfig_ChapterOne_Done);
            }
            else if (type == ConfigChapter.Chapter_Two)
            {
                return (ConfigChapterState)GetOnlyState(stConfig_ChapterTwo_Done);
            }
            throw new Exception("GetChpaterState is wrong");
            
        }

        /// <summary>
        /// True only when the stored state equals Chapter_Finish (2). An unloaded store gives -1,
        /// which reads as not done.
        /// </summary>
        public bool IsChapterDone(ConfigChapter type)
        {
            if (type == ConfigChapter.Chapter_One)
            {
                return ((int)ConfigChapterState.Chapter_Finish == GetOnlyState(stConfig_ChapterOne_Done));
            }
            else if (type == ConfigChapter.Chapter_Two)
            {
                return ((int)ConfigChapterState.Chapter_Finish == GetOnlyState(stConfig_ChapterTwo_Done));
            }
            return false;
        }
        public bool GetOpenApp()
        {
            return GetState(stConfig_OpenApp);
        }

        /// <summary>
        /// Only ever sets the entry to open; this class offers no call that closes it again.
        /// </summary>
        public void SetOpenApp()
        {
            SetState(stConfig_OpenApp, (int)ConfigState.State_Open);
        }

        /// <summary>
        /// Kept in memory only and State_NotLife until SetLifeState is called; it is never written
        /// to the saved store.
        /// </summary>
        ConfigLifeState StateLife { get; set; }

        public void SetLifeState(bool b)
        {
            this.StateLife = b ? ConfigLifeState.State_Life : ConfigLifeState.State_NotLife;
        }

        public bool GetLife()
        {
            return this.StateLife == ConfigLifeState.State_Life;
        }
    }
}
