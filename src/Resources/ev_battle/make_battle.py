#!/usr/bin/env python3
"""Writes the battle's event scripts: ev_battle/<TABLE>.bytes (the encounter tables' battle scripts,
ENCOUNT_TABLE_DATA names them), ev_talk_p/<TALK>.bytes and ev_talk_e/<TALK>.bytes (the battle lines of
the characters and enemies, CHARA_DATA / ENEMY_DATA name them).
Byte layout: UserLibrary/HpLib_Event.cs. Run: python3 make_battle.py (writes next to its folder).
"""
import os
import sys

sys.path.insert(0, os.path.join(os.path.dirname(os.path.abspath(__file__)), '..'))
from make_tables import Script, H, S  # noqa: E402

EV_END = 0

# ---- ev_battle: 6007 = the battle's sudden events (H count, then count x (H timing, S file, S event))
BATTLES = {'BATTLE_00': [], 'BATTLE_01': []}


def battle(events):
    body = H(len(events)) + b''.join(H(t) + S(f) + S(e) for t, f, e in events)
    return Script().cmd(6007, body).cmd(EV_END).bytes()


# ---- ev_talk_p (6011): attack [attack, critical, guard, escape],
# hit [attack, guard, critical, element, (5) defend, (4) recovery] in that order, H extra-line id, H end
TALK_P = {
    'TALK_P_00': (['看剑！', '就是现在！', '我来挡住！', '先撤吧！'],
                  ['呜……', '挡住了！', '好痛！', '这属性……', '还撑得住！', '好多了！']),
    'TALK_P_01': (['吃我一击！', '看准了！', '小心！', '快跑！'],
                  ['啊！', '没事！', '好厉害的一击……', '好烫！', '别小看我！', '谢谢！']),
    'TALK_P_02': (['喝！', '破绽！', '交给我！', '撤退！'],
                  ['哼！', '没用的！', '唔……', '这招……', '还早呢！', '恢复了！']),
}

# ---- ev_talk_e (6012): attack [attack, critical, guard],
# hit [attack, guard, critical, element, (5) defend, (4) recovery, escape] in that order, H extra-line id, H end
TALK_E = {
    'TALK_E_00': (['噗噜！', '噗噜噜！', '缩成一团……'],
                  ['噗！', '弹开了！', '噗噜……！', '融化了……', '噗噜！', '噗噜～', '噗噜？']),
    'TALK_E_01': (['吱吱！', '吱——！', '吱……'],
                  ['吱！', '吱吱！', '吱——……', '吱？！', '吱！', '吱～', '吱吱？']),
    'TALK_E_02': (['嗷呜！', '嗷——！', '呜……'],
                  ['嗷！', '哼！', '嗷呜……！', '嗷？！', '嗷！', '呼……', '别想逃！']),
}


def talk(code, lines):
    attack, hit = lines
    body = b''.join(S(t) for t in attack + hit) + H(0) + H(0)
    return Script().cmd(code, body).cmd(EV_END).bytes()


FILES = {}
FILES.update({'ev_battle/' + k: battle(v) for k, v in BATTLES.items()})
FILES.update({'ev_talk_p/' + k: talk(6011, v) for k, v in TALK_P.items()})
FILES.update({'ev_talk_e/' + k: talk(6012, v) for k, v in TALK_E.items()})

if __name__ == '__main__':
    here = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..')
    for name, data in FILES.items():
        path = os.path.join(here, name + '.bytes')
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, 'wb') as f:
            f.write(data)
        print(os.path.normpath(path), len(data))
