/*
 * Mutable record of one chess piece: its colour, kind and board coordinates, all read and written
 * through public fields.
 */
using UnityEngine;

//----------------------------------------------------------------------
public class TmpFIgure {
	//----------------------------------------------------------------------
	public StaticData.COLOR_GAME_FIGURE  color_figure;
	public EngineChess.t_kind_figures    kind_figure;
	public int     current_x_desk;
	public int     current_y_desk;

    /// <summary>
    /// Defaults to a white pawn, and the desk coordinates stay at int's default of zero until set.
    /// </summary>
    public TmpFIgure()
    { 
        color_figure = StaticData.COLOR_GAME_FIGURE.WHITE;
        kind_figure = EngineChess.t_kind_figures.PAWN; // сюда запишется значение только при рождении!!!
    }
}
