/*
 * Category codes; the ScreenText value, 100, scales the ids in MmElementId and MmTypeId.
 */
namespace Ralranor.Tarif {
	public enum MmTypes {
		ScreenText = 100,
		ScreenTextTicketTpye = 101,
		PrintText = 600,
	}
}
