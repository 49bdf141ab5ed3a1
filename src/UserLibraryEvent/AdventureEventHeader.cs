/*
 * Numeric event codes for the adventure interpreter, in two blocks: talk codes from 500 and
 * selection codes from 800. Each block has a start and end pair. A code belongs to a block when
 * start ≤ code < end, so each end value lies outside its own block. The first code of each block
 * equals the block's start, so the range start doubles as that code.
 */
using UnityEngine;

namespace UserLibraryEvent
{
	public class AdventureEventHeader{
		//--------------------会話系-------------------------
		//GroupPos
		public const int EV_TALK_RANGE_S = 500;
		/// <summary>
		/// Exclusive end: 799 is still a talk code, and 800 starts the selection block.
		/// </summary>
		public const int EV_TALK_RANGE_E = 800;

		public const int EV_TALK_POSITION = 500;
		public const int EV_TALK_FONT_SIZE = 501;
		public const int EV_TALK_LINE_LENGTH = 502;
		public const int EV_TALK_LINE_COUNT = 503;
		public const int EV_TALK_LINE_SPACE = 504;

		public const int EV_TALK_ALIGNMENT = 505;

		public const int EV_TALK_ALIGN_GEOMETORY = 506;

		public const int EV_TALK_WIDTH_OVER_MODE = 507;
		public const int EV_TALK_HEIGHT_OVER_MODE = 508;

		public const int EV_TALK_DEFAULT_COLOR = 509;

		public const int EV_TALK_SPEED_WAIT = 510;
		public const int EV_TALK_SPEED = 511;

		public const int EV_TALK_AUTO_NEXT_TIME = 512;

		public const int EV_TALK_SE = 513;

		public const int EV_ON_MES_WIN = 514;
		public const int EV_OFF_MES_WIN = 515;
		public const int EV_CLEAR_MES_WIN = 516;

		public const int EV_TALK_SHADOW_ON = 517;
		public const int EV_TALK_SHADOW_OFF = 518;
		public const int EV_TALK_SHADOW_SET = 519;

		public const int EV_TALK_UI_ON = 520;
		public const int EV_TALK_UI_OFF = 521;

		public const int EV_MES_WIN_SHAKE = 522;

		public const int EV_MES_WIN_SHOW = 523;
		public const int EV_MES_WIN_HIDE = 524;

		public const int EV_MES_WIN_ALPHA = 525;

		//--------------------会話系-------------------------

		//--------------------選択肢系-------------------------
		public const int EV_SELECT_RANGE_S = 800;
		/// <summary>
		/// Exclusive end: 900 falls outside both blocks.
		/// </summary>
		public const int EV_SELECT_RANGE_E = 900;

		public const int EV_SEL_SET = 800;
		public const int EV_SEL_WAIT = 801;
		public const int EV_SEL_INIT_DEFAULT = 802;
		public const int EV_SEL_SET_DEFAULT = 803;
		public const int EV_SEL_WAIT_TIME = 804;
		public const int EV_SEL_SET_FLAG = 805;
		public const int EV_SEL_SET_SAME = 806;
		/// <summary>
		/// Lies inside the 800–899 selection range, like the codes above it.
		/// </summary>
		public const int EV_QUS_SET = 807;
		//--------------------選択肢系-------------------------
	}	
}
