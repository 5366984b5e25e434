/*
 * Manages tag records stored in SQLite through one shared instance that wraps a DictionaryDao.
 * Each public operation opens its own connection from DatabaseSetup.OpenConnection(false), hands
 * that connection to the DAO, and disposes it before returning, so no connection is kept between
 * calls. Lookups and existence checks pass the DAO result straight back to the caller. Save,
 * RemoveAll and ClearAll run inside a transaction that is committed on success; on failure it is
 * rolled back, the error is logged and a DataAccessException is thrown. SaveAll writes each entry
 * on its own without a transaction and reports failures only through its bool result, and because
 * every instance method is Synchronized on the single instance, calls from different threads run
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/* RecordStore2クラスが参照する名前空間 */


/*************************************************************/
/* タグアクセスクラス                                        */
/*-----------------------------------------------------------*/
/* タグを読み書きするために必要なデータベースアクセスは下記  */
/* のクラスで集約して行う。                                  */
/*                                                           */
/* シングルトンクラスを採用している。                        */
/*                                                           */
/*************************************************************/
sealed class RecordStore2 : ServiceBase
{

    /* フィールド */

    /* DAO */
    private DictionaryDao m_oDao;

    /* 唯一のインスタンス */
    private static RecordStore2 m_oInstance = null;


    /*************************************************************/
    /* コンストラクタ                                            */
    /*-----------------------------------------------------------*/
    /* 外部からコンストラクタを呼ばせない。                      */
    /*************************************************************/
    private RecordStore2( )
    {
        /* フィールド初期化 */
        m_oDao = DictionaryDao.GetInstance();
    }


    /*************************************************************/
    /* シングルトンでインスタンスを取得する。                    */
    /*************************************************************/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordStore2 GetInstance()
    {
        // The Synchronized attribute on a static method locks on the type, so two threads making
        // the first call at the same moment cannot both pass this null check and build two
        // instances.
        if( m_oInstance == null ){
            // The private constructor fetches the DAO singleton here, so the first caller also
            // pays for DictionaryDao.GetInstance.
            m_oInstance = new RecordStore2();
        }
        // Every later call returns the same object, so the monitor that all the instance methods
        // lock on is shared by the whole process.
        return m_oInstance;
    }

    /*************************************************************/
    /* 指定されたタグを取得する。                                */
    /*-----------------------------------------------------------*/
    /* 指定したタグが見つからない場合は、nullを返す。            */
    /*************************************************************/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DictionaryEntry LoadById( long id )
    {
        /* 戻り値 */
        DictionaryEntry oRet = null;

        /* データベース接続取得 */
        using( SQLiteConnection db = DatabaseSetup.OpenConnection( false ) ) {

            /* データベースオープン */
            db.Open( );

            /* タグデータを取得する */
            oRet = m_oDao.FindById( id, db );
        }

        /* 探し当てたタグを返す */
        return( oRet );
    }


    /*************************************************************/
    /* 指定されたタグを取得する。                                */
    /*-----------------------------------------------------------*/
    /* 指定したタグが見つからない場合は、nullを返す。            */
    /*************************************************************/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DictionaryEntry LoadByIdAndName( int nIdm, string sTagNo )
    {
        /* 戻り値 */
        DictionaryEntry oRet = null;

        /* データベース接続取得 */
        using( SQLiteConnection db = DatabaseSetup.OpenConnection( false ) ) {

            /* データベースオープン */
            db.Open( );

            /* タグ取得 */
            oRet = m_oDao.FindByCodeAndName( nIdm, sTagNo, db );
        }

        /* 探し当てたタグを返す */
        return( oRet );
    }


    /// <summary>
    /// タグが登録されているかどうかチェックする
    /// </summary>
    /// <param name="id">タグのデータベースID</param>
    /// <returns>
    /// true：登録されている場合
    /// false：登録されていない場合
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists( long id )
    {
        // The starting value is always overwritten by the DAO result; if the DAO throws, the
        // exception propagates and this value is never returned.
        bool isRet = true;

        // The connection is created per call and disposed by the using block, even when the check
        // throws.
        using (SQLiteConnection db = DatabaseSetup.OpenConnection(false))
        {
            db.Open();

            // The DAO answer is returned as is, so this method makes no check of its own on id,
            // such as zero or negative values.
            isRet = m_oDao.ExistsById(id, db);
        }

        return isRet;
    }


    /// <summary>
    /// タグが登録されているかどうかチェックする
    /// </summary>
    /// <param name="nIdm">コード</param>
    /// <param name="sTagNo">名称</param>
    /// <returns>
    /// true：登録されている場合
    /// false：登録されていない場合
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByIdAndName( int nIdm, string sTagNo )
    {
        // As in Exists, the starting true is replaced by the DAO result or skipped entirely by an
        // exception.
        bool isRet = true;

        using (SQLiteConnection db = DatabaseSetup.OpenConnection(false))
        {
            db.Open();

            // The code and name pair is forwarded unchanged, so a null sTagNo reaches the DAO
            // query.
            isRet = m_oDao.ExistsByCodeAndName(nIdm, sTagNo, db);
        }

        return isRet;
    }


    /*************************************************************/
    /* タグの作成、上書き保存を行う。                            */
    /*-----------------------------------------------------------*/
    /* データベースアクセスで起こりうるエラーは、下記のクラスで  */
    /* 包んでエラー内容をそのまま通知する。                      */
    /*                                                           */
    /* DataAccessException                                       */
    /*                                                           */
    /*************************************************************/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save( DictionaryEntry oTag )
    {
        /* 引数チェック */
        if( oTag == null ){
            // A null tag is ignored without any error, so the caller cannot tell a skipped save
            // from a successful one.
            return;
        }
        else if( oTag.Id <= EntityBase.ID_NONE ){
            // Tags whose Id is not above EntityBase.ID_NONE are also skipped without opening a
            // connection, so a new tag must already carry an Id before it can be saved.
            return;
        }

        /* データベース接続取得 */
        using( SQLiteConnection db = DatabaseSetup.OpenConnection( false ) ) {

            /* データベース処理で返却するトランザクション */
            SQLiteTransaction t = null;

            // Open, BeginTransaction, the existence check and the write all sit inside one try, so
            // a failure at any of these steps ends in the same catch.
            try {

                /*****************/
                /* データベース開始 */
                /*****************/
                /* データベースオープン */
                db.Open( );

                /* トランザクション開始 */
                t = db.BeginTransaction( );


                /****************/
                /* データベース書込み */
                /****************/
                /* DBに存在するか調査 */
                if( m_oDao.ExistsById( oTag.Id, db ) ) {
                    /* 上書き */
                    m_oDao.UpdateEntry( oTag, db );
                }
                else {
                    /* 作る */
                    m_oDao.InsertEntry( oTag, db );
                }


                /*************/
                /* データベース終了 */
                /*************/
                /* データを確定する */
                t.Commit( );
            }
            catch( Exception ex ) {

                /* 失敗した場合は、巻き戻す */
                if( t != null ) {
                    // t stays null when Open or BeginTransaction fails, so the rollback runs only
                    // once a transaction exists; when the write itself fails, the existence check
                    // and the write are both undone together.
                    t.Rollback( );
                }

                /* 発生したエラー内容をログに記録 */
                Logger.Error( ex );

                /* エラーが発生したこと通知する。
                 * 投げる例外は、データベースアクセス用のエラーで投げる。
                 */
                throw new DataAccessException( ex.Message, ex );
            }
        }
    }


    /// <summary>
    /// タグリスト入力
    /// </summary>
    /// <param name="oTagList"> DictionaryEntryオブジェクトのリスト</param>
    /// <returns>全ての入力に成功したらtrue、一件でも失敗したらfalseを返す</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll( List<DictionaryEntry>  oTagList)
    {
        /* 戻り値 */
        bool isRet = true;

        /* 引数チェック */
        if (oTagList == null || oTagList.Count == 0)
        {
            // A null or empty list counts as success and no connection is opened.
            return isRet;
        }

        // The connection is disposed by hand in the finally block instead of a using block, and
        // the DAO calls below run without a transaction.
        SQLiteConnection db = DatabaseSetup.OpenConnection(false);
        try
        {
            // A failure to open is not caught by the inner handler, so it escapes as the raw
            // exception and not as DataAccessException; the finally block still disposes the
            // connection.
            db.Open();

            // Entries are written in list order, and each write stands on its own because no
            // transaction is open.
            foreach (DictionaryEntry oTag in oTagList)
            {
                // The per-entry try keeps one bad entry from stopping the others; for a list of
                // three where the second throws, the first and third are still written and the
                // method returns false.
                try
                {
                    /* DBに存在するか調査 */
                    if (m_oDao.ExistsById(oTag.Id, db))
                    {
                        /* 上書き */
                        m_oDao.UpdateEntry(oTag, db);
                    }
                    else
                    {
                        /* 作る */
                        m_oDao.InsertEntry(oTag, db);
                    }
                }
                catch(Exception e)
                {
                    // Once any entry has failed, the result stays false for the rest of the loop.
                    isRet = false;
                    // A null element also lands here, because reading oTag.Id throws; unlike Save,
                    // there is no check against EntityBase.ID_NONE, so such Ids go to the DAO as
                    // they are.
                    Logger.Error(e);
                }
            }
        }
        finally
        {
            if (db != null)
            {
                // db is always non-null here, because OpenConnection ran before the try, so this
                // check only guards against a null return from that call.
                db.Dispose();
            }
        }
        // true means every entry was written without an exception; false gives no hint of which
        // entries failed.
        return isRet;
    }


    /*************************************************************/
    /* タグを削除する。                                          */
    /*-----------------------------------------------------------*/
    /* 指定したタグが存在しない場合でも、正常終了する。          */
    /*                                                           */
    /* データベースアクセスで起こりうるエラーは、下記のクラスで  */
    /* 包んでエラー内容をそのまま通知する。                      */
    /*                                                           */
    /* DataAccessException                                       */
    /*************************************************************/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveAll( List<long> oIds )
    {
        /* データベース接続取得 */
        using( SQLiteConnection db = DatabaseSetup.OpenConnection( false ) ) {

            /* データベース処理で返却するトランザクション */
            SQLiteTransaction t = null;

            // The whole id list goes to DAO.DisableByIds in one call inside one transaction, so
            // either all of the changes are committed or none are.
            try {

                /*****************/
                /* データベース開始 */
                /*****************/
                /* データベースオープン */
                db.Open( );

                /* トランザクション開始 */
                t = db.BeginTransaction( );


                /*****************/
                /* データベース削除 */
                /*****************/
                /* データを削除する */
                m_oDao.DisableByIds( oIds, db );


                /*************/
                /* データベース終了 */
                /*************/
                /* データを確定する */
                t.Commit( );
            }
            catch( Exception ex ) {

                /* 失敗した場合は、巻き戻す */
                if( t != null ) {
                    // The rollback runs only if BeginTransaction succeeded; the error is then
                    // logged and wrapped with the same message, keeping the original as the inner
                    // exception.
                    t.Rollback( );
                }

                /* 発生したエラー内容をログに記録 */
                Logger.Error( ex );

                /* エラーが発生したこと通知する。
                 * 投げる例外は、データベースアクセス用のエラーで投げる。
                 */
                throw new DataAccessException( ex.Message, ex );
            }
        }
    }

    /*************************************************************/
    /* 全てのタグを削除する。                                    */
    /*-----------------------------------------------------------*/
    /* データベースアクセスで起こりうるエラーは、下記のクラスで  */
    /* 包んでエラー内容をそのまま通知する。                      */
    /*                                                           */
    /* DataAccessException                                       */
    /*************************************************************/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll( )
    {
        /* データベース接続取得 */
        using( SQLiteConnection db = DatabaseSetup.OpenConnection( false ) ) {

            /* データベース処理で返却するトランザクション */
            SQLiteTransaction t = null;

            // DropTable runs inside a transaction opened on the same connection, so its commit or
            // rollback follows the same pattern as Save and RemoveAll.
            try {

                /*****************/
                /* データベース開始 */
                /*****************/
                /* データベースオープン */
                db.Open( );

                /* トランザクション開始 */
                t = db.BeginTransaction( );


                /*****************/
                /* データベース削除 */
                /*****************/
                /* データを削除する */
                m_oDao.DropTable( db );


                /*************/
                /* データベース終了 */
                /*************/
                /* データを確定する */
                t.Commit( );
            }
            catch( Exception ex ) {

                /* 失敗した場合は、巻き戻す */
                if( t != null ) {
                    // After the rollback, the failure is logged and rethrown as
                    // DataAccessException, so callers never see the raw SQLite exception from this
                    // method.
                    t.Rollback( );
                }

                /* 発生したエラー内容をログに記録 */
                Logger.Error( ex );

                /* エラーが発生したこと通知する。
                 * 投げる例外は、データベースアクセス用のエラーで投げる。
                 */
                throw new DataAccessException( ex.Message, ex );
            }
        }
    }


    /// <summary>
    /// タグリスト登録
    /// </summary>
    /// <param name="oTagList">DictionaryEntry型の値を格納したList</param>
    /// <returns>登録に成功したかどうかを返す。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch( List<DictionaryEntry> oTagList)
    {
        // SaveAll is Synchronized on the same instance, and the monitor is reentrant, so this
        // thread enters it again without blocking; the result and failure behavior are exactly
        // those of SaveAll.
        return this.SaveAll(oTagList);
    }


}
