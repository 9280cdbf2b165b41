/*
 * Each test checks that game records, settings and win counters written by the store classes are
 * read back by StoreWayOfSet.LoadPreviousGame. Every test instance sets PERSISTENT_DATA_PATH to
 * its own temporary directory and deletes that directory in Dispose. The xUnit collection keeps
 * these tests from running in parallel with one another, because both the environment variable and
 * StaticData are shared across the process.
 */
using System;
using System.IO;
using Xunit;
using UnityEngine;
using K = EngineChess.t_kind_figures;
using C = StaticData.COLOR_GAME_FIGURE;
using T = StaticData.TYPE_GAME;

// J1/J16: settings, counters and the unfinished game kept in persistentDataPath
[Collection("Store")]
public class StoreTests : IDisposable
{
	/// <summary>
	/// A FEN with only the two kings, on e8 and e1, and white to move.
	/// </summary>
	const string Fen = "4k3/8/8/8/8/8/8/4K3 w - - 0 1";
	/// <summary>
	/// xUnit makes a new instance for each test, so the Guid gives each test an unused directory.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "chess-store-" + Guid.NewGuid().ToString("N"));

	public StoreTests() { Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir); }

	/// <summary>
	/// The directory may never have been created, so the delete only runs when it exists.
	/// </summary>
	public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

	/// <summary>
	/// With enable set to false the item marks a piece that was taken on that square.
	/// </summary>
	static ItemMoveWay Item(int id, float x0, float y0, float x1, float y1, bool enable = true)
	{
		ItemMoveWay imw = new ItemMoveWay();
		imw.IdFgrs = id;
		imw.PreviousPos = new Vector2(x0, y0);
		imw.NewPos = new Vector2(x1, y1);
		imw.isEnable = enable;
		return imw;
	}

	[Fact]
	public void GameKeptMoveByMove()
	{
		// A load from the empty directory finds no game to continue.
		StoreWayOfSet.LoadPreviousGame();
		Assert.False(StaticData.load_pred_game);

		StoreWayOfSet.ClearListStore(C.BLACK, T.USER);
		// NewMove opens a move and AddNewInfoMove adds items to it, which gives the item counts 1,
		// 2 and 1 asserted below.
		StoreWayOfSet.NewMove();
		StoreWayOfSet.AddNewInfoMove(Item(12, 4, 1, 4, 3));
		StoreWayOfSet.NewMove();	// capture: the taker and the taken
		StoreWayOfSet.AddNewInfoMove(Item(27, 3, 6, 4, 3));
		StoreWayOfSet.AddNewInfoMove(Item(12, 4, 3, 4, 3, false));
		StoreWayOfSet.NewMove();	// promotion
		ItemMoveWay promo = Item(8, 0, 6, 0, 7);
		(promo.PreviousKind, promo.NewKind) = (K.PAWN, K.FERZE);
		StoreWayOfSet.AddNewInfoMove(promo);
		StoreWayOfSet.SetOnlyOneStepForUndo(true);
		// The four numbers come back as the white seconds, white minutes, black seconds and black
		// minutes, and false comes back as allowupdateresultgame.
		StoreWayOfSet.Dump(12, 3, 45, 2, false);

		// Resetting to WHITE and PC before loading means the BLACK and USER checked below must
		// come from the load.
		StoreWayOfSet.ClearListStore(C.WHITE, T.PC);
		StoreWayOfSet.LoadPreviousGame();

		Assert.True(StaticData.load_pred_game);
		// Loading also sets the global game colour.
		Assert.Equal(C.BLACK, StaticData.state_color_game);
		WayOfSet ws = StoreWayOfSet.GetData();
		Assert.Equal(C.BLACK, ws.colorDesk);
		Assert.Equal(T.USER, ws.typegame);
		Assert.Equal(new[] { 12, 3, 45, 2 }, new[] { ws.timesecwhite, ws.timeminwhite, ws.timesecblack, ws.timeminblack });
		Assert.False(ws.allowupdateresultgame);
		Assert.True(ws.onlyonstepforeundo);
		Assert.Equal(new[] { 1, 2, 1 }, ws.fullset.ConvertAll(m => m.fullset.Count).ToArray());
		Assert.False(ws.fullset[1].fullset[1].isEnable);
		Assert.Equal((4f, 3f), (ws.fullset[1].fullset[0].NewPos.x, ws.fullset[1].fullset[0].NewPos.y));
		Assert.Equal(K.PAWN, ws.fullset[2].fullset[0].PreviousKind);
		Assert.Equal(K.FERZE, ws.fullset[2].fullset[0].NewKind);

		StoreWayOfSet.UndoMove();
		// UndoMove drops the last move, so three moves become two.
		Assert.Equal(2, StoreWayOfSet.GetData().fullset.Count);

		// a new game has no moves: nothing to continue
		StoreWayOfSet.ClearListStore(C.WHITE, T.PC);
		// A record with zero moves counts as nothing to continue.
		StoreWayOfSet.Dump(0, 0, 0, 0, true);
		StoreWayOfSet.LoadPreviousGame();
		Assert.False(StaticData.load_pred_game);
	}

	[Fact]
	public void SettingsAndCountersKept()
	{
		StoreWayOfSet.LoadPreviousGame();
		(StaticData.sound_play, StaticData.state_color_game, StaticData.state_type_game, StaticData.difficulty_game) = (false, C.BLACK, T.USER, 0.75f);
		StaticData.mode_game = StaticData.MODE_GAME.FEN;
		StaticData.new_position = Fen;
		StoreSettingsGame.FullDump();

		// Dump keeps the started game's mode and position
		StaticData.mode_game = StaticData.MODE_GAME.STANDART;
		StaticData.new_position = string.Empty;
		StaticData.sound_play = true;
		// Here only the sound setting is expected to reach storage, and it is read back as true.
		StoreSettingsGame.Dump();

		(StaticData.number_win_white, StaticData.number_win_black, StaticData.number_win_user, StaticData.number_win_pc) = (1, 2, 3, 4);
		StoreResultGame.Dump();

		(StaticData.sound_play, StaticData.state_color_game, StaticData.state_type_game, StaticData.difficulty_game) = (false, C.WHITE, T.PC, 0f);
		(StaticData.number_win_white, StaticData.number_win_black, StaticData.number_win_user, StaticData.number_win_pc) = (0, 0, 0, 0);
		// One LoadPreviousGame call restores both the settings and the counters.
		StoreWayOfSet.LoadPreviousGame();

		Assert.True(StaticData.sound_play);
		Assert.Equal(C.BLACK, StaticData.state_color_game);
		Assert.Equal(T.USER, StaticData.state_type_game);
		Assert.Equal(0.75f, StaticData.difficulty_game);
		// The mode is stored as an int.
		Assert.Equal((int)StaticData.MODE_GAME.FEN, StoreSettingsGame.get_settings().Mode_game_save);
		Assert.Equal(Fen, StoreSettingsGame.get_settings().Position_desk);
		Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { StaticData.number_win_white, StaticData.number_win_black, StaticData.number_win_user, StaticData.number_win_pc });
	}
}
