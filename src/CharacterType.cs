/// <summary>
/// Character kind sent as "cpe". The values are the ones SceneLobby.OnChangedCPE reads: 1 changes
/// the car ("nc"), 2 the pet ("np").
/// </summary>
public enum CharacterType {
	Solvonor = 1,
	Pet = 2,
}
