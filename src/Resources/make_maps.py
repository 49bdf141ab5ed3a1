#!/usr/bin/env python3
"""Writes the field data: two maps and what FieldScene loads for them.

- map/MapData.json: the MapData asset (AutoTileData: size and per-tile collision of each map;
  LoadData indexed by map id: data [id, entry x, entry y, entry dir, AutoTileData index],
  strData [name, ev_map_c, ev_map_e, ev_map_s], checkData [encounters, treasure, field items,
  gates, panels], iconData [x, y, icon kind, flag]).
- map/TileSetData.json and map/tileset_*.json: one tile-set group with a set per eTileSetKind.
- CharaAnime/*.json: DirectionalAnimationController of each shipped character.
- ev_map_c/<map>: NPCs (7013); ev_map_e/<map>: map events (7014) and the scripts they play;
  ev_map_s/<map>: the start event (ends with 6050); ev_map_t/i/g/panel: treasure, field item,
  gate and panel tables (7018/7019/7020/7025/7026). Encounter tables are in ev_data (make_tables.py).
Byte layout: top of src/UserLibrary/HpLib_Event.cs. Run: python3 make_maps.py (writes next to this file).
"""
import json
import os

from make_tables import Script, B, H, W, b, S

HERE = os.path.dirname(os.path.abspath(__file__))
EV_END, EV_TALK, EV_JUMP_SELECT, EV_EF_ON, EV_WAIT, EV_FADE_OUT = 0, 1, 4, 5, 7, 8
TALK_UI_ON, TALK_UI_OFF, SEL_SET, SEL_WAIT = 520, 521, 800, 801    # 520: b show the message window
DIR_U, DIR_D, DIR_R, DIR_L = 0, 1, 2, 3
RECT_CHAR, RECT_SELF, RECT_PLAYER, RECT_FRONT = 1, 2, 3, 4
TA_SE, A_GOLD = 0, 29
A_SELECT_ITEM, A_ITEM, B_VALUE, C_EQUAL = 24, 25, 1, 0   # 6001: the quick item (24) equals a value
POTION = 0
FLG_AND = 0
A_HP, SET_MAX_RATE = 9, 2                        # 6000: party HP set to a % of the max
CONSUME_AC_KIND_REC = 2                          # 6026: the ★ dialog's action text (full heal)

# ---- maps: '#' wall, '.' floor (collision 1 blocks, 0 passes) ------------------------------------
# map 2 (village, 20 x 12): start (4,6); field item (4,5); gate (4,4) in the wall row; exit (4,2)
# beyond it; elder (4,8), shopkeeper (2,6), sage (3,8), chest (6,6), villager (6,8)
MAP_2 = [
    '####################',
    '#..................#',
    '#..................#',
    '#..................#',
    '####.###############',
    '#..................#',
    '#..................#',
    '#..................#',
    '#..................#',
    '#..................#',
    '#..................#',
    '####################',
]
# map 3 (forest, 16 x 10, one encounter area over all of it in ev_data): entry (2,2); exit (1,1);
# the boss (6,6), the third sub-chapter's goal
MAP_3 = [
    '################',
    '#..............#',
    '#..............#',
    '#..............#',
    '#.....##.......#',
    '#.....##.......#',
    '#..............#',
    '#..............#',
    '#..............#',
    '################',
]


def tiles(rows):
    return {'width': len(rows[0]), 'height': len(rows),
            'collision': [1 if c == '#' else 0 for r in rows for c in r]}


def load(id_, x, y, d, index, name, c, e, s, checks, icons):
    return {'data': [id_, x, y, d, index], 'strData': [name, c, e, s], 'checkData': checks,
            'iconData': [{'data': i} for i in icons]}


NO_MAP = load(-1, 0, 0, DIR_D, -1, '', '-1', '-1', '-1', [False] * 5, [])
MAP_DATA = {
    'AutoTileData': [tiles(MAP_2), tiles(MAP_3)],
    'LoadData': [
        NO_MAP, NO_MAP,
        load(2, 4, 6, DIR_D, 0, '村子', 'MAP_02', 'MAP_02', 'START_02', [False, True, True, True, True],
             [[4, 2, 0, 0]]),
        load(3, 2, 2, DIR_D, 1, '森林', 'MAP_03', 'MAP_03', 'START_03', [True, False, False, False, False],
             [[1, 1, 0, 0]]),
    ],
}
TILE_SETS = ['noon', 'night']      # eTileSetKind order
TILE_SET_DATA = {'TileSetGroupList': [{'TileSetList': ['map/tileset_' + t for t in TILE_SETS]}]}


# ---- character animations: 4 facings x 3 frames (sprite paths, blank while the art is absent) -----
def anim(name):
    return {'anims': [{d: ['CharaAnime/%s_%s%d' % (name, d[0], i) for i in range(3)]
                       for d in ('down', 'left', 'right', 'up')}]}


CHARA_ANIMES = ['chara_hero', 'chara_mage', 'chara_knight', 'npc_elder', 'npc_shop', 'npc_sage', 'npc_villager',
                'obj_chest', 'obj_item', 'obj_gate']


# ---- scripts ----------------------------------------------------------------------------------
def talk(s, name, text):
    return s.cmd(EV_TALK, S(name), S(text))


def choose(s, texts):
    s.cmd(SEL_SET, H(len(texts)), H(0), *[S(t) for t in texts]).cmd(SEL_WAIT)
    return s.cmd(EV_JUMP_SELECT, B(len(texts)), *[B(i) for i in range(len(texts))])


def start_event(text, member=-1, flag=0):
    """A message, a member joining the party (once: 6015 keeps a member already in it), a sub-chapter's
    done flag with the chapter redraw (6025), then 6050."""
    s = Script().cmd(TALK_UI_ON, b(True))
    if text:
        talk(s, '', text)
    if member >= 0:
        s.cmd(6015, H(member))
    s.cmd(TALK_UI_OFF)
    if flag:
        s.cmd(EV_EF_ON, H(flag)).cmd(6025)
    return s.cmd(6050).cmd(EV_END)


def elder():
    """Two-way choice: 0 sets flag 11 (the first sub-chapter's done flag) and redraws the chapter (6025),
    1 gives 100 gold."""
    s = Script().cmd(TALK_UI_ON, b(True))
    talk(s, '长老', '年轻人，你愿意帮助村子吗？')
    choose(s, ['愿意', '先给我点钱'])
    s.label(0).cmd(EV_EF_ON, H(11)).cmd(6025)
    talk(s, '长老', '那就拜托你了。去东边的森林看看吧。').cmd(TALK_UI_OFF).cmd(EV_END)
    s.label(1).cmd(6002, H(TA_SE), H(A_GOLD), H(0), H(100))
    return talk(s, '长老', '拿去吧。').cmd(TALK_UI_OFF).cmd(EV_END)


def shopkeeper():
    s = Script().cmd(TALK_UI_ON, b(True))
    talk(s, '店主', '欢迎光临！')
    choose(s, ['买', '卖'])
    s.label(0).cmd(TALK_UI_OFF).cmd(6021, H(1), H(1)).cmd(EV_END)
    return s.label(1).cmd(TALK_UI_OFF).cmd(6022).cmd(EV_END)


def villager():
    """Asks to be shown a potion: with the potion as the quick item (6001, kind 24) takes one (6003)."""
    s = Script().cmd(TALK_UI_ON, b(True))
    talk(s, '村民', '能给我看看药水吗？')
    s.cmd(6001, B(0), H(TA_SE), H(A_SELECT_ITEM), H(0), H(B_VALUE), H(POTION), H(0), H(C_EQUAL))
    talk(s, '村民', '把药水设为快捷道具再来吧。').cmd(TALK_UI_OFF).cmd(EV_END)
    s.label(0).cmd(6003, H(TA_SE), H(A_ITEM), H(POTION), H(1))
    return talk(s, '村民', '谢谢，这瓶药水我收下了。').cmd(TALK_UI_OFF).cmd(EV_END)


def boss():
    """The forest's boss (encounter table 1, escape refused), once: flag 12 keeps its map event off. The
    wait holds the script while the battle runs (the field plays no events once the encounter is set); back
    in the field it uncovers the screen the script's battle left covered, and as a lost battle ends in the
    game over, sets the third sub-chapter's done flag 20 and redraws the chapter (6025)."""
    s = Script().cmd(TALK_UI_ON, b(True))
    talk(s, '', '巨大的狼挡住了去路！').cmd(TALK_UI_OFF)
    s.cmd(EV_EF_ON, H(12)).cmd(5015, H(1)).cmd(EV_WAIT, H(1))
    return s.cmd(EV_FADE_OUT, H(10)).cmd(EV_EF_ON, H(20)).cmd(6025).cmd(EV_END)


def sage():
    """Script results: a result window with items, a member joins / leaves, night, game clear; a full heal
    for one ★ (6026 asks, 6027 waits for the answer: yes jumps to label 6, no or too few ★ to label 7)."""
    s = Script().cmd(TALK_UI_ON, b(True))
    talk(s, '贤者', '你想要什么？')
    choose(s, ['礼物', '同伴加入', '同伴离开', '夜晚', '结局', '★治疗'])
    s.label(0).cmd(TALK_UI_OFF).cmd(6031, W(50), W(5), H(1), H(0), H(2)).cmd(6032).cmd(EV_END)
    s.label(1).cmd(6015, H(1)).cmd(TALK_UI_OFF).cmd(EV_END)
    s.label(2).cmd(6016, H(1)).cmd(TALK_UI_OFF).cmd(EV_END)
    s.label(3).cmd(6046, H(1)).cmd(TALK_UI_OFF).cmd(EV_END)
    s.label(4).cmd(TALK_UI_OFF).cmd(6033).cmd(EV_END)
    s.label(5).cmd(6026, H(CONSUME_AC_KIND_REC), H(1)).cmd(6027).cmd(EV_JUMP_SELECT, B(2), B(6), B(7))
    s.label(6).cmd(6000, H(TA_SE), H(A_HP), H(0), H(SET_MAX_RATE), H(100), H(0))
    talk(s, '贤者', '星光治好了你们的伤。').cmd(TALK_UI_OFF).cmd(EV_END)
    s.label(7)
    return talk(s, '贤者', '那就下次吧。').cmd(TALK_UI_OFF).cmd(EV_END)


def exit_to(map_, x, y, d):
    """An interstitial ad (6048: not for premium), waited out (6049), then the map change."""
    return Script().cmd(6048).cmd(6049).cmd(6013, H(map_), H(x), H(y), H(d)).cmd(EV_END)


def table(code, body):
    return Script().cmd(code, body).cmd(EV_END).bytes()


# ---- 7013 NPC: no, -, x, y, sprite offset x/y, coll, rect w h x y, idle anim, dir, walks, speed,
#      CharaAnime name, anim index, shadow, under
def npc(no, x, y, d, anime):
    return (H(no) + H(0) + H(x) + H(y) + H(0) + H(0) + b(True) + H(1) + H(1) + H(0) + H(0) + b(True)
            + H(d) + b(False) + H(0) + S(anime) + H(0) + b(True) + b(False))


# ---- 7014 map event: no, file, name, x, y, on NPC, NPC no, delete count, wait, multi, wait after,
#      stop player, near icon, rect (self, target, index, coll, option, option value, w, h, x, y),
#      flag (AND of the flags; a negative one is off; none when empty), game data (none)
def eventer(no, name, x, y, npc_no, target, flags=()):
    on_npc = npc_no >= 0
    return (H(no) + S('ev_map_e') + S(name) + H(x) + H(y) + b(on_npc) + H(max(npc_no, 0)) + H(0) + H(0)
            + b(False) + H(0) + b(True) + H(0)
            + b(True) + H(RECT_CHAR if on_npc else RECT_SELF) + H(target) + H(0) + H(0) + H(0) + H(0)
            + H(1) + H(1) + H(0) + H(0)
            + (b(True) + H(FLG_AND) + b''.join(H(f) for f in flags) + H(0) if flags else b(False)) + b(False))


def rows(records):
    return H(len(records)) + b''.join(records) + H(-1)


FILES = {
    'ev_map_c/MAP_02': table(7013, rows([npc(0, 4, 8, DIR_U, 'npc_elder'), npc(1, 2, 6, DIR_R, 'npc_shop'),
                                         npc(2, 3, 8, DIR_U, 'npc_sage'), npc(3, 6, 8, DIR_U, 'npc_villager')])),
    'ev_map_c/MAP_03': table(7013, rows([])),
    'ev_map_e/MAP_02': table(7014, rows([eventer(0, 'TALK_ELDER', 0, 0, 0, RECT_FRONT),
                                         eventer(1, 'TALK_SHOP', 0, 0, 1, RECT_FRONT),
                                         eventer(2, 'TALK_SAGE', 0, 0, 2, RECT_FRONT),
                                         eventer(3, 'EXIT_02', 4, 2, -1, RECT_PLAYER),
                                         eventer(4, 'TALK_VILLAGER', 0, 0, 3, RECT_FRONT)])),
    'ev_map_e/MAP_03': table(7014, rows([eventer(0, 'EXIT_03', 1, 1, -1, RECT_PLAYER),
                                         eventer(1, 'BOSS_03', 6, 6, -1, RECT_PLAYER, [-12])])),
    'ev_map_e/TALK_ELDER': elder().bytes(),
    'ev_map_e/TALK_SHOP': shopkeeper().bytes(),
    'ev_map_e/TALK_SAGE': sage().bytes(),
    'ev_map_e/TALK_VILLAGER': villager().bytes(),
    'ev_map_e/BOSS_03': boss().bytes(),
    'ev_map_e/EXIT_02': exit_to(3, 2, 2, DIR_D).bytes(),
    'ev_map_e/EXIT_03': exit_to(2, 4, 3, DIR_D).bytes(),
    'ev_map_s/START_02': start_event('这里是村子。', 2).bytes(),
    'ev_map_s/START_03': start_event('', flag=10).bytes(),
    # treasure: no, map, x, y, item, count, ★ cost, -999, event file, event name (the chest holds the key)
    'ev_map_t/SET_TREASURE_00': table(7018, rows([H(0) + H(2) + H(6) + H(6) + H(1) + H(1) + H(0) + H(-999)
                                                  + S('') + S('')])),
    # field item: no, map, x, y, item, count, -999 (two potions)
    'ev_map_i/SET_FIELD_ITEM_00': table(7019, rows([H(0) + H(2) + H(4) + H(5) + H(0) + H(2) + H(-999)])),
    # gate: no, map, x, y, key item, ★ cost, -999, key lost, event file, event name (opens with the key)
    'ev_map_g/SET_GATE_00': table(7020, rows([H(0) + H(2) + H(4) + H(4) + H(1) + H(0) + H(-999) + b(True)
                                              + S('') + S('')])),
    'ev_map_panel/SET_PANEL_GROUP': table(7025, rows([])),
    'ev_map_panel/SET_PANEL_DATA': table(7026, rows([])),
}

JSON_FILES = {'map/MapData': MAP_DATA, 'map/TileSetData': TILE_SET_DATA}
JSON_FILES.update({'map/tileset_' + t: {} for t in TILE_SETS})
JSON_FILES.update({'CharaAnime/' + n: anim(n) for n in CHARA_ANIMES})

if __name__ == '__main__':
    for path, data in FILES.items():
        os.makedirs(os.path.join(HERE, os.path.dirname(path)), exist_ok=True)
        with open(os.path.join(HERE, path + '.bytes'), 'wb') as f:
            f.write(data)
    for path, data in JSON_FILES.items():
        os.makedirs(os.path.join(HERE, os.path.dirname(path)), exist_ok=True)
        with open(os.path.join(HERE, path + '.json'), 'w', encoding='utf-8') as f:
            json.dump(data, f, ensure_ascii=False, separators=(',', ':'))
            f.write('\n')
