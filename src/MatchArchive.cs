/*
 * Holds the fixed table of match shapes, each paired with the special block it rewards: the larger
 * PAINT_BALL shapes first, then MIRROR_BALL, WRAPPED, the stripes and FISH, down to plain
 * three-in-a-row entries rewarding NONE. Each drawing comment shows its strings top row first, and
 * DefaultPattern flips them so the last string is y = 0.
 */
using UnityEngine;

public static class MatchArchive {
	/// <summary>
	/// Order matters, because PatternFinder.Find tries entries in array order and removes each
	/// match's cells from its snapshot before later entries are tested. A horizontal four rewards
	/// STRIPE_V and a vertical four STRIPE_H. The first parsed coordinate is the reward position:
	/// "@@@","@","@" gives (0,0),(0,1),(0,2),(1,2),(2,2), so that is the bottom of the column. The
	/// first coordinate need not be the base cell, since "@@","@@"," @" starts at (1,0).
	/// </summary>
	public static readonly MatchPattern[] matchPatterns = new MatchPattern[] {
		new MatchPattern(Block.Type.PAINT_BALL,
			/*     ■  */
			/*     ■  */
			/* ■■■    */
			/*     ■  */
			/*     ■  */
			"  @",
			"  @",
			"@@@",
			"  @",
			"  @"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/* ■      */
			/* ■      */
			/* ■■■    */
			/* ■      */
			/* ■      */
			"@",
			"@",
			"@@@",
			"@",
			"@"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/*   ■    */
			/*   ■    */
			/* ■■■■■  */
			"  @",
			"  @",
			"@@@@@"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/* ■■■■■  */
			/*   ■    */
			/*   ■    */
			"@@@@@",
			"  @",
			"  @"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/*  ■     */
			/*  ■     */
			/* ■■     */
			/*  ■     */
			/*  ■     */
			" @",
			" @",
			"@@",
			" @",
			" @"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/* ■      */
			/* ■      */
			/* ■■     */
			/* ■      */
			/* ■      */
			"@",
			"@",
			"@@",
			"@",
			"@"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/*   ■    */
			/* ■■■■■  */
			"  @",
			"@@@@@"
		),
		new MatchPattern(Block.Type.PAINT_BALL,
			/* ■■■■■  */
			/*   ■    */
			"@@@@@",
			"  @"
		),
		new MatchPattern(Block.Type.MIRROR_BALL,
			/* ■■■■■  */
			"@@@@@"
		),
		new MatchPattern(Block.Type.MIRROR_BALL,
			/* ■      */
			/* ■      */
			/* ■      */
			/* ■      */
			/* ■      */
			"@",
			"@",
			"@",
			"@",
			"@"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/* ■■■    */
			/* ■      */
			/* ■      */
			"@@@",
			"@",
			"@"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/* ■■■    */
			/*   ■    */
			/*   ■    */
			"@@@",
			" @",
			" @"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/* ■■■    */
			/*     ■  */
			/*     ■  */
			"@@@",
			"  @",
			"  @"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/*     ■  */
			/* ■■■    */
			/*     ■  */
			"  @",
			"@@@",
			"  @"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/*     ■  */
			/*     ■  */
			/* ■■■    */
			"  @",
			"  @",
			"@@@"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/*   ■    */
			/*   ■    */
			/* ■■■    */
			" @",
			" @",
			"@@@"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/* ■      */
			/* ■      */
			/* ■■■    */
			"@",
			"@",
			"@@@"
		),
		new MatchPattern(Block.Type.WRAPPED,
			/* ■      */
			/* ■■■    */
			/* ■      */
			"@",
			"@@@",
			"@"
		),
		new MatchPattern(Block.Type.STRIPE_V,
			/* ■■■■   */
			"@@@@"
		),
		new MatchPattern(Block.Type.STRIPE_H,
			/* ■      */
			/* ■      */
			/* ■      */
			/* ■      */
			"@",
			"@",
			"@",
			"@"
		),
		new MatchPattern(Block.Type.FISH,
			/* ■■■    */
			/* ■■     */
			"@@@",
			"@@"
		),
		new MatchPattern(Block.Type.FISH,
			/* ■■     */
			/* ■■■    */
			"@@",
			"@@@"
		),
		new MatchPattern(Block.Type.FISH,
			/* ■■     */
			/* ■■     */
			/*  ■     */
			"@@",
			"@@",
			" @"
		),
		new MatchPattern(Block.Type.FISH,
			/* ■■     */
			/* ■■     */
			/* ■      */
			"@@",
			"@@",
			"@ "
		),
		new MatchPattern(Block.Type.FISH,
			/* ■■■    */
			/*  ■■    */
			"@@@",
			" @@"
		),
		new MatchPattern(Block.Type.FISH,
			/*  ■■    */
			/* ■■■    */
			" @@",
			"@@@"
		),
		new MatchPattern(Block.Type.FISH,
			/* ■      */
			/* ■■     */
			/* ■■     */
			"@ ",
			"@@",
			"@@"
		),
		new MatchPattern(Block.Type.FISH,
			/*  ■     */
			/* ■■     */
			/* ■■     */
			" @",
			"@@",
			"@@"
		),
		new MatchPattern(Block.Type.FISH,
			/* ■■     */
			/* ■■     */
			"@@",
			"@@"
		),
		new MatchPattern(Block.Type.NONE,
			/* ■■■ */
			"@@@"
		),
		new MatchPattern(Block.Type.NONE,
			/* ■ */
			/* ■ */
			/* ■ */
			"@",
			"@",
			"@"
		)
	};
}
