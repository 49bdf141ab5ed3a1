#!/usr/bin/env python3
"""Writes the data-table event scripts: ev_data/<TABLE>.bytes and ev_talk_c/TALK_CHARA_IMAGE.bytes.

Byte layout (UserLibrary/HpLib_Event.cs): little-endian; B 1 byte, H 2 bytes, W 4 bytes signed,
b 1-byte bool, S = H byte count + UTF-8 bytes. A file is a label table (H n, n x W offset into the
code stream) and the code stream (H code, operands). Each table script is: no labels, the 70xx code
that GEvent hands to the loader, the rows in the order the loader reads them, EV_END.
Run: python3 make_tables.py (writes next to this file).
"""
import os
import struct

EV_END = 0
EV_LABEL = 2


def B(v): return struct.pack('<B', v)
def H(v): return struct.pack('<H', v & 0xFFFF)   # -1 -> FF FF
def W(v): return struct.pack('<i', v)
def b(v): return B(1 if v else 0)


def S(text):
    data = text.encode('utf-8')
    return H(len(data)) + data


class Script:
    """An event script: commands (code + operand bytes) and labels."""

    def __init__(self):
        self.code = bytearray()
        self.labels = {}

    def cmd(self, code, *operands):
        self.code += H(code) + b''.join(operands)
        return self

    def label(self, n):
        self.labels[n] = len(self.code)
        return self.cmd(EV_LABEL, B(n))

    def bytes(self):
        count = max(self.labels) + 1 if self.labels else 0
        table = b''.join(W(self.labels.get(i, -1)) for i in range(count))
        return H(count) + table + bytes(self.code)


def table(code, body):
    return Script().cmd(code, body).cmd(EV_END).bytes()


def rows(length, records, end=H(-1)):
    """H length, every record (starting with its H id), then the -1 terminator."""
    return H(length) + b''.join(records) + end


NONE = -1

# ---- SKILL_DATA (7000) ----------------------------------------------------------------------
# id, name, effect rows [1..5], dodgeable, effect id [6], effect pos [7], str2, use line (str3),
# effect text (str1), skill-flag id [8], [9], [10], show user line, show defender line
SKILLS = [
    (0, '回复药', [1], False, 2, 0, '', '喝下了回复药！', '恢复30%的HP', 0, True, False),
    (1, '强击', [0], True, 3, 0, '', '看招！', '给予敌人较大伤害', 0, True, True),
    (2, '治愈', [1], False, 2, 0, '', '治愈之光！', '恢复30%的HP（冷却2回合）', 1, True, False),
    (3, '撕咬', [2], True, 4, 0, '', '嘶——！', '撕咬对手', 0, True, True),
]


def skill(r):
    id_, name, efs, dodge, eff, pos, s2, s3, s1, flag, talk, dftalk = r
    efs = (efs + [NONE] * 5)[:5]
    return (H(id_) + S(name) + b''.join(H(e) for e in efs) + b(dodge) + H(eff) + H(pos)
            + S(s2) + S(s3) + S(s1) + H(flag) + H(0) + H(0) + b(talk) + b(dftalk))

# ---- SKILL_EF_DATA (7001) -------------------------------------------------------------------
# id, [1] 0 user side / 1 other side, [2] type (0 damage by player stats, 1 by enemy stats,
# 4 heal % of max HP), [3] stat (2 AT, 19 none), [4] power (W), [5] element (21 none), [6] element %,
# [7] critical, [8] state (19 none), [9] rate, [10] reset slot (19 none, 20 all), [11],
# [12] buff (10 none), [13] cure (19 none), [14] special, [15] recoil
SKILL_EFS = [
    (0, 1, 0, 2, 150, 21, 0, 10, 19, 0, 19, 0, 10, 19, 0, 0),
    (1, 0, 4, 19, 30, 21, 0, 0, 19, 0, 19, 0, 10, 19, 0, 0),
    (2, 1, 1, 2, 120, 21, 0, 5, 19, 0, 19, 0, 10, 19, 0, 0),
]


def skill_ef(r):
    return H(r[0]) + H(r[1]) + H(r[2]) + H(r[3]) + W(r[4]) + b''.join(H(v) for v in r[5:])

# ---- SKILL_FLAG_DATA (7003) -----------------------------------------------------------------
# id, name, [1] target (2 = no condition), [2], [3], [4], numA, numB, [6] compare (6 = always),
# [7] limit kind (0 none, 2 cooldown), [8] limit value, reset tracking
SKILL_FLAGS = [
    (0, '无条件', 2, 0, 0, 0, 0, 0, 6, 0, 0, False),
    (1, '冷却', 2, 0, 0, 0, 0, 0, 6, 2, 2, False),
]


def skill_flag(r):
    return H(r[0]) + S(r[1]) + b''.join(H(v) for v in r[2:11]) + b(r[11])

# ---- SKILL_EX_TALK_DATA (7011) --------------------------------------------------------------
EX_TALKS = [(0, '哈！'), (1, '还没完呢！')]

# ---- CHARA_DATA (7005) ----------------------------------------------------------------------
# id, name, [1], battle talk event (ev_talk_p), [2] grow id, CharaAnime name, [3] anim index,
# [4] start level, [5] default weapon item, [6] default armour item, skills (skill id, level)
CHARAS = [
    (0, '艾伦', 0, 'TALK_P_00', 0, 'chara_hero', 0, 1, 2, 4, [(1, 1), (2, 3)]),
    (1, '莉娜', 0, 'TALK_P_01', 1, 'chara_mage', 0, 1, 3, 5, [(2, 1)]),
    (2, '格雷', 0, 'TALK_P_02', 2, 'chara_knight', 0, 2, 2, 4, [(1, 1)]),
]


def chara(r):
    id_, name, c1, talk, grow, anim, idx, lv, weapon, armour, skills = r
    skills = (skills + [(NONE, 0)] * 10)[:10]
    return (H(id_) + S(name) + H(c1) + S(talk) + H(grow) + S(anim) + H(idx) + H(lv) + H(weapon)
            + H(armour) + b''.join(H(s) + H(l) for s, l in skills))

# ---- ITEM_DATA (7002) -----------------------------------------------------------------------
# id, name, [1] kind (0 usable in battle, 1 other, 5 weapon, 6 armour), [2], description,
# [7] battle skill, [8] weapon row, str2, [3] shop kind (0 not sold), [4] buy price, isItem0,
# [5] sell price, [6] max held, battle line (str3), [9] sprite sheet, [10] sprite index,
# unbreakable, isItem2, isItem3
ITEMS = [
    (0, '回复药', 0, 0, '恢复30%的HP', 0, 0, '', 1, 10, False, 5, 99, '使用了回复药！', 0, 0, False),
    (1, '旧钥匙', 1, 0, '能打开某处的门', NONE, 0, '', 0, 0, False, 0, 1, '', 0, 1, False),
    (2, '铜剑', 5, 0, 'AT+5 会心+5', NONE, 0, '', 1, 50, False, 25, 9, '', 0, 2, False),
    (3, '木杖', 5, 0, 'AT+3 HP+20', NONE, 1, '', 1, 40, False, 20, 9, '', 0, 3, False),
    (4, '皮甲', 6, 0, 'DF+4 回避+3', NONE, 2, '', 1, 40, False, 20, 9, '', 0, 4, False),
    (5, '布袍', 6, 0, 'DF+2 HP+30', NONE, 3, '', 0, 30, False, 15, 9, '', 0, 5, False),
]


def item(r):
    (id_, name, kind, c2, desc, skill_id, weapon, s2, shop, buy, is0, sell, max_, line, sheet,
     index, unbreakable) = r
    return (H(id_) + S(name) + H(kind) + H(c2) + S(desc) + H(skill_id) + H(weapon) + S(s2)
            + H(shop) + H(buy) + b(is0) + H(sell) + H(max_) + S(line) + H(sheet) + H(index)
            + b(unbreakable) + b(False) + b(False))

# ---- WEAPON_DATA (7004) ---------------------------------------------------------------------
# id, [1] main stat (2 AT, 3 DF), [2] value, [3] ability (0 HP, 4 critical, 6 avoid, 19 none),
# [4] value, [5] effect id, [6] effect pos, who may equip it (one bool per CHARA_DATA row)
WEAPONS = [
    (0, 2, 5, 4, 5, 1, 0, [True, False, True]),
    (1, 2, 3, 0, 20, 1, 0, [True, True, True]),
    (2, 3, 4, 6, 3, 0, 0, [True, False, True]),
    (3, 3, 2, 0, 30, 0, 0, [True, True, True]),
]


def weapon(r):
    return b''.join(H(v) for v in r[:7]) + b''.join(b(v) for v in r[7])

# ---- ENEMY_DATA (7007) ----------------------------------------------------------------------
# id, name, HP (W), AT, DF, critical, combo, avoid, level, gold, EXP (W), drop item, count, drop %,
# skills [23..27], battle talk event (ev_talk_e), sprite index [29], effect id [33]
ENEMIES = [
    (0, '史莱姆', 40, 8, 25, 5, 5, 5, 1, 5, 6, 0, 1, 30, [3], 'TALK_E_00', 0, 1),
    (1, '蝙蝠', 30, 10, 20, 5, 10, 15, 1, 4, 5, NONE, 0, 0, [], 'TALK_E_01', 1, 1),
    (2, '森林狼', 200, 16, 30, 10, 10, 5, 3, 30, 40, 2, 1, 100, [3], 'TALK_E_02', 2, 4),
]


def enemy(r):
    (id_, name, hp, at, df, cr, co, av, lv, gold, exp, drop, count, rate, skills, talk, sprite,
     eff) = r
    skills = (skills + [NONE] * 5)[:5]
    return (H(id_) + S(name) + W(hp) + b''.join(H(v) for v in (at, df, cr, co, av, lv))
            + b''.join(H(0) for _ in range(10))          # [8..17] state resistances
            + H(gold) + W(exp) + H(drop) + H(count) + H(rate)
            + b''.join(H(s) for s in skills) + S(talk)
            + H(0) + H(sprite)                            # [28] move kind, [29] sprite
            + W(0) + W(0) + H(1000)                       # [30] Y, [31] shadow Y (1/1000), [32] shadow length
            + H(0) + H(0) + H(eff))                       # [34], [35] effect offset (1/100), [33] effect

# ---- EXP_DATA (7010) ------------------------------------------------------------------------
# EXP to the next level for levels 1..10; level 10 needs more than a run can earn (the table ends there)
EXPS = [10, 25, 45, 70, 100, 140, 190, 250, 320, 999999]

# ---- CHAPTER_BIG_DATA (7015): id, name, clear flag -------------------------------------------
CHAPTERS_BIG = [(0, '第一章 出发', 10), (1, '第二章 森林', 20)]

# ---- CHAPTER_SMALL_DATA (7016): id, big chapter, hint, unlock flag, done flag, map, x, y -------
CHAPTERS_SMALL = [
    (0, 0, '和村里的长老谈谈', 0, 11, 2, 5, 5),
    (1, 0, '前往东边的森林', 11, 10, 3, 2, 2),
    (2, 1, '击败森林里的魔物', 10, 20, 3, 6, 6),
]

# ---- GROW_DATA (7017), grow type 2: id, HP slope, HP intercept, AT slope, AT intercept, DF slope, DF intercept
GROW_TYPE = 2
GROWS = [
    (0, 12, 60, 3, 12, 2, 8),
    (1, 8, 45, 2, 8, 1, 6),
    (2, 14, 70, 3, 10, 3, 12),
]

# ---- TIPS_DATA (7027): id, text, kind (0 any, 1 battle result, 2 game over), flags (0 = always)
TIPS = [
    (0, '在菜单里可以更换装备。', 0, [0]),
    (1, '战斗胜利后可以获得经验值和金钱。', 1, [0]),
    (2, '战败时可以消耗★复活。', 2, [0]),
]

# ---- ENCOUNT_LIST_DATA (7008, read by CharacterManager.CreateEncountData) --------------------
# id, map, x, y, w, h (tile rectangle), level (GDH.ENC_*: 0 low, 1 middle, 2 high: the steps between
# encounters), encounter table ids (the boss table 1 is started by the forest's map event, make_maps.py)
ENCOUNT_LISTS = [(0, 3, 0, 0, 100, 100, 1, [0])]

# ---- ENCOUNT_TABLE_DATA (7009, read by CharacterManager.CreateEncountTable) ------------------
# id, battle script file, battle script event, Pattrn, Element, Scale (%), DrawPattrn, BackGroundID,
# BgmID (AUDIO.eBgmName), SeID (AUDIO.eSeName), IsBoss, steal 0 (item, count, rate),
# steal 1 (item, count, rate), enemy ids, 5 x (EnemyAction, EnemySkillID, EnemySkillUse)
ENCOUNT_TABLES = [
    (0, 'ev_battle', 'BATTLE_00', 0, 0, 100, 0, 0, 2, 4, False, (0, 1, 30), (NONE, 0, 0), [0, 1],
     [(1, 0, 0), (4, 1, 0), (1, 0, 0), (2, 0, 0), (0, 0, 0)]),
    (1, 'ev_battle', 'BATTLE_01', 0, 0, 100, 0, 1, 2, 4, True, (NONE, 0, 0), (NONE, 0, 0), [2],
     [(1, 0, 0), (3, 1, 2), (1, 0, 0), (6, 1, 2), (0, 0, 0)]),
]


def encount_list(r):
    id_, map_, x, y, w, h, level, tables = r
    return (b''.join(H(v) for v in (id_, map_, x, y, w, h, level)) + H(len(tables))
            + b''.join(H(t) for t in tables))


def encount_table(r):
    (id_, file_, ev, pattern, element, scale, draw, bg, bgm, se, boss, steal0, steal1, enemies,
     actions) = r
    # EncountTable.Create reads the seven values and the boss flag before the two names
    return (H(id_) + b''.join(H(v) for v in (pattern, element, scale, draw, bg, bgm, se))
            + b(boss) + S(file_) + S(ev) + b''.join(H(v) for v in steal0 + steal1)
            + H(len(enemies)) + b''.join(H(e) for e in enemies)
            + b''.join(H(a) + H(s) + H(u) for a, s, u in actions))

# ---- ev_talk_c/TALK_CHARA_IMAGE (7021): key, CharaAnime name, index (no ids, no terminator) --
TALK_CHARA_IMAGES = [('艾伦', 'chara_hero', 0), ('莉娜', 'chara_mage', 0), ('格雷', 'chara_knight', 0)]

FILES = {
    'ev_data/SKILL_DATA': table(7000, rows(len(SKILLS), map(skill, SKILLS))),
    'ev_data/SKILL_EF_DATA': table(7001, rows(len(SKILL_EFS), map(skill_ef, SKILL_EFS))),
    'ev_data/SKILL_FLAG_DATA': table(7003, rows(len(SKILL_FLAGS), map(skill_flag, SKILL_FLAGS))),
    'ev_data/SKILL_EX_TALK_DATA': table(7011, rows(len(EX_TALKS), (H(i) + S(t) for i, t in EX_TALKS))),
    'ev_data/CHARA_DATA': table(7005, rows(len(CHARAS), map(chara, CHARAS))),
    'ev_data/ITEM_DATA': table(7002, rows(len(ITEMS), map(item, ITEMS))),
    'ev_data/WEAPON_DATA': table(7004, rows(len(WEAPONS), map(weapon, WEAPONS))),
    'ev_data/ENEMY_DATA': table(7007, rows(len(ENEMIES), map(enemy, ENEMIES))),
    # no ids: W values until W -999, then one H the loader reads and drops
    'ev_data/EXP_DATA': table(7010, H(len(EXPS)) + b''.join(W(e) for e in EXPS) + W(-999) + H(0)),
    'ev_data/CHAPTER_BIG_DATA': table(7015, rows(len(CHAPTERS_BIG), (H(i) + S(n) + H(f) for i, n, f in CHAPTERS_BIG))),
    'ev_data/CHAPTER_SMALL_DATA': table(7016, rows(len(CHAPTERS_SMALL), (
        H(r[0]) + H(r[1]) + S(r[2]) + b''.join(H(v) for v in r[3:]) for r in CHAPTERS_SMALL))),
    'ev_data/GROW_DATA': table(7017, H(len(GROWS)) + H(GROW_TYPE) + b''.join(
        b''.join(H(v) for v in r) for r in GROWS) + H(-1)),
    # flags end with 0 (a lone 0 = always shown)
    'ev_data/TIPS_DATA': table(7027, rows(len(TIPS), (
        H(i) + S(t) + H(k) + b''.join(H(f) for f in flags if f != 0) + H(0) for i, t, k, flags in TIPS))),
    'ev_data/ENCOUNT_LIST_DATA': table(7008, rows(len(ENCOUNT_LISTS), map(encount_list, ENCOUNT_LISTS))),
    'ev_data/ENCOUNT_TABLE_DATA': table(7009, rows(len(ENCOUNT_TABLES), map(encount_table, ENCOUNT_TABLES))),
    'ev_talk_c/TALK_CHARA_IMAGE': table(7021, H(len(TALK_CHARA_IMAGES)) + b''.join(
        S(k) + S(n) + H(i) for k, n, i in TALK_CHARA_IMAGES)),
}

if __name__ == '__main__':
    here = os.path.dirname(os.path.abspath(__file__))
    for name, data in FILES.items():
        path = os.path.join(here, name + '.bytes')
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, 'wb') as f:
            f.write(data)
        print(path, len(data))
