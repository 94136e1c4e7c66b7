using UnityEngine;

/// <summary>
/// リジュームカウンタークラス
/// </summary>
public class ResumeCounter : CounterBase
{
	/// <summary>
	/// All counting behaviour comes from CounterBase.
	/// </summary>
	public ResumeCounter()
	{
	}

}
