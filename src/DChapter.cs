// 챕터 정보를 제공하기 위한 데이터 타입

public class DChapter
{
    public int chapterId;
    public string chapterName;
    public int star;
    public bool isOpened;
    public bool isUnlockable;


    /// <summary>
    /// Star count and unlock flag always start at zero and false; only the open state comes from
    /// the caller.
    /// </summary>
    public DChapter(RowStageChapter _data, bool _isOpened)
    {
        chapterId = _data.id;
        chapterName = _data.chapterName;
        star = 0; //현재 깃발 갯수
        isOpened = _isOpened; //오픈 여부
        isUnlockable = false; //언락비용 여부
    }
}
