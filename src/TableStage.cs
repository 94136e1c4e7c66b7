/*
 * Reads stage and chapter rows from SQLite on each call, with nothing cached. GetInfo fetches the
 * stage row and then the chapter row whose id is the stage's chapter number, localizing the text
 * columns. GetChapterInfo reads a chapter on its own and treats its desc column as a number. Each
 * call takes the shared SQLiteManager through InitDBM and drops it again with Clear.
 */
using System.Data;
using Community.CsharpSqlite.SQLiteClient;

public class TableStage : Singleton<TableStage>
{
    private SQLiteManager dbm = null;
    private string tblChapters = "Chapters";
    private string tblStages = "Stages";

    public TableStage()
    {
    }

    private void InitDBM()
    {
        if (null == this.dbm)
            this.dbm = SQLiteManager.instance;
    }

    public void Clear()
    {
        if (null != this.dbm) this.dbm.Clear();
        this.dbm = null;
    }

    public void Close()
    {
        if (null != this.dbm) this.dbm.Close();
        this.dbm = null;
    }

    public RowStage GetInfo(int _id)
    {
        InitDBM();
        RowStage info = new RowStage();
        info.id = _id;

        SqliteDataReader data = (SqliteDataReader)dbm.Read(this.tblStages, "chapter_no,stage_no,mode,icon,clear_rt,desc,desc_mission", "id=" + _id);

        // With no stage row, the fields keep their defaults, and the chapter query below still
        // runs with that chapter number.
        if (data.HasRows)
        {
            data.Read();
            int numbering = 0;
            info.chapterNo = data.GetInt32(numbering++);
            info.stageNo = data.GetInt32(numbering++);
            info.mode = (TYPE_GAME_MODE)data.GetInt32(numbering++);
            info.icon = data.GetInt32(numbering++);
            info.clearRt = data.GetInt32(numbering++);
            info.desc = Localization2.Get(data.GetString(numbering++));
            info.descMission = Localization2.Get(data.GetString(numbering++));
        }

        // The chapter lookup depends on the chapterNo read just above, so the two queries must
        // stay in this order.
        data = (SqliteDataReader)dbm.Read(this.tblChapters, "name,desc", "id=" + info.chapterNo);
        if (data.HasRows)
        {
            data.Read();
            info.chapterName = Localization2.Get(data.GetString(0));
            info.chapterDesc = Localization2.Get(data.GetString(1));
        }

        Clear();

        return info;
    }

    public RowStageChapter GetChapterInfo(int _id)
    {
        InitDBM();
        RowStageChapter info = new RowStageChapter();
        info.id = _id;

        SqliteDataReader data = (SqliteDataReader)dbm.Read(this.tblChapters, "name,desc", "id=" + info.id);

        if (!data.HasRows)
            return info;

        data.Read();
        info.chapterName = Localization2.Get(data.GetString(0));
        // Unlike GetInfo, this keeps desc raw, because it is parsed as the bundle number below.
        info.chapterDesc = data.GetString(1);
        // An empty desc gives bundle 0 and "12" gives 12; text that is not a number makes
        // int.Parse throw.
        info.bundle = (!string.IsNullOrEmpty(info.chapterDesc)) ? int.Parse(info.chapterDesc) : 0;

        Clear();

        return info;
    }
}
