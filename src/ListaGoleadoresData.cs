/*
 * Builds a fixed roster of 31 ObjetoGoleadorData entries, ids 0 to 30, each starting with zero
 * goals, and publishes it through the static goleadores field. goleadores starts null, so
 * TempInitialize must run before anything reads it. Each call builds a new list and swaps the
 * reference at the end, so code still holding the earlier list keeps it unchanged. No entry sets
 * posicao, so it stays null, and that null is what ObjetoGoleadorView.SetData copies into both
 * position texts.
 */
using System.Collections.Generic;

/// <summary>
/// Fakes os jogadores que estão na liga
/// </summary>
public static class ListaGoleadoresData
{
	/// <summary>
	/// Shared by every reader; each TempInitialize call replaces it rather than appending to it, so
	/// repeated calls never duplicate entries.
	/// </summary>
	public static List<ObjetoGoleadorData> goleadores;

	/// <summary>
	/// Entries are added in id order, so each id equals its list index: goleadores[7].id is 7.
	/// </summary>
	public static void TempInitialize()
	{

		List<ObjetoGoleadorData> nova = new List<ObjetoGoleadorData>();
		// Ids 0 to 10 have estaNaSelecao true, which makes ObjetoGoleadorView show bordaSelecao
		// instead of bordaNormal; ids 11 to 30 have it false.
		nova.Add(new ObjetoGoleadorData() {
				id = 0,
				nome = "Maicon 0",
				gols = 0,
		        estaNaSelecao = true,
		        podeMaisGols = true,
				podeMenosGols = true
		});

		nova.Add (new ObjetoGoleadorData () {
			id = 1,
			nome = "Maicon 1",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 2,
			nome = "Maicon 2",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 3,
			nome = "Maicon 3",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = true
		});

		// Ids 4, 5 and 6 set podeMaisGols false, so ObjetoGoleadorView makes their plus button
		// non-interactable.
		nova.Add(new ObjetoGoleadorData() {
			id = 4,
			nome = "Maicon 4",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = false,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 5,
			nome = "Maicon 5",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = false,
			podeMenosGols = true
		});


		nova.Add(new ObjetoGoleadorData() {
			id = 6,
			nome = "Maicon 6",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = false,
			podeMenosGols = true
		});

		// Id 7 sets podeMaisGols back to true, so the disabled plus buttons are limited to ids 4
		// to 6.
		nova.Add(new ObjetoGoleadorData() {
			id = 7,
			nome = "Maicon 7",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = true
		});

		// Ids 8 and 9 set podeMenosGols false, so only their minus button is disabled.
		nova.Add(new ObjetoGoleadorData() {
			id = 8,
			nome = "Maicon 8",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = false
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 9,
			nome = "Maicon 9",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = false
		});

		// Id 10 is the last entry in the selection group, which gives 11 selected entries against
		// 20 outside it.
		nova.Add(new ObjetoGoleadorData() {
			id = 10,
			nome = "Maicon 10",
			gols = 0,
			estaNaSelecao = true,
			podeMaisGols = true,
			podeMenosGols = true
		});

		// From here to the end, every entry is outside the selection and has both goal buttons
		// enabled.
		nova.Add(new ObjetoGoleadorData() {
			id = 11,
			nome = "Maicon 11",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 12,
			nome = "Maicon 12",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 13,
			nome = "Maicon 13",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});


		nova.Add(new ObjetoGoleadorData() {
			id = 14,
			nome = "Maicon 14",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 15,
			nome = "Maicon 15",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 16,
			nome = "Maicon 16",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});


		nova.Add(new ObjetoGoleadorData() {
			id = 17,
			nome = "Maicon 17",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});


		nova.Add(new ObjetoGoleadorData() {
			id = 18,
			nome = "Maicon 18",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 19,
			nome = "Maicon 19",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 20,
			nome = "Maicon 20",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 21,
			nome = "Maicon 21",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 22,
			nome = "Maicon 22",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 23,
			nome = "Maicon 23",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 24,
			nome = "Maicon 24",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 25,
			nome = "Maicon 25",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 26,
			nome = "Maicon 26",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 27,
			nome = "Maicon 27",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 28,
			nome = "Maicon 28",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 29,
			nome = "Maicon 29",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});

		nova.Add(new ObjetoGoleadorData() {
			id = 30,
			nome = "Maicon 30",
			gols = 0,
			estaNaSelecao = false,
			podeMaisGols = true,
			podeMenosGols = true
		});


		// Assigned only after all 31 Add calls, so readers see either the previous list or the
		// complete new one.
		goleadores = nova;
	}
}
