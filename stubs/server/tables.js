// Game-server stand-in: the card tables (xì dách gameType 13, ba cây 11 "nhất ăn tất" and 24
// "chương") and the user_report form. Rooms per gameType and roomType, a real 52-card deck dealt
// each round, scoring, and money moved per result. roomType 0 (VIP) plays with diamond, 1 with gold.
const crypto = require('crypto');

const MAX_PLAYER = 6;
// card value v (0..51): rank = v % 13 (0 = A, 1 = 2 ... 9 = 10, 10 = J, 11 = Q, 12 = K), suit = v / 13
const rank = (v) => v % 13;

function shuffled() {
  const deck = [...Array(52).keys()];
  for (let i = deck.length - 1; i > 0; i--) {
    const j = crypto.randomInt(i + 1);
    [deck[i], deck[j]] = [deck[j], deck[i]];
  }
  return deck;
}

// ---- xì dách: points with aces as 1, 10 or 11; specials rank above points ----
function xiDach(cards) {
  const ranks = cards.map(rank);
  const aces = ranks.filter((r) => r === 0).length;
  let base = ranks.reduce((s, r) => s + (r === 0 ? 1 : Math.min(r + 1, 10)), 0);
  let best = base;
  if (aces > 0) {
    const options = cards.length === 2 ? [10, 9] : cards.length === 3 ? [9] : [];
    for (const extra of options) if (base + extra <= 21) { best = Math.max(best, base + extra); }
  }
  if (cards.length === 2 && aces === 2) return { rank: 6, points: 21, text: 'Xì bàn' };
  if (cards.length === 2 && aces === 1 && ranks.some((r) => r >= 9)) return { rank: 5, points: 21, text: 'Xì dách' };
  if (cards.length === 5 && best <= 21) return { rank: 4, points: best, text: 'Ngũ linh' };
  if (best > 21) return { rank: 0, points: best, text: 'Quắc ' + best };
  if (best < 16) return { rank: 1, points: best, text: 'Non ' + best };
  return { rank: 2, points: best, text: best + ' điểm' };
}
function compareXiDach(a, b) { return a.rank !== b.rank ? a.rank - b.rank : (a.rank === 2 ? a.points - b.points : 0); }

// ---- ba cây: sum of ranks (A = 1, 10/J/Q/K = 0) mod 10, three face cards beat everything ----
function baCay(cards) {
  const ranks = cards.map(rank);
  if (ranks.every((r) => r >= 10)) return { score: 10, text: '3 tiên' };
  const score = ranks.reduce((s, r) => s + (r >= 9 ? 0 : r + 1), 0) % 10;
  return { score, text: score + ' nút' };
}

module.exports = function tables(ctx) {
  const { on, log } = ctx;
  const rooms = [];
  let nextRoomId = 0;
  const { moneyKey } = ctx;
  const roomOf = (a) => rooms.find((r) => r.seats.includes(a));
  const players = (r) => r.seats.filter(Boolean);

  function info(r, a) {
    return {
      nickname: a.nickname, money: a[moneyKey(r.roomType)], isBanker: r.banker === a ? 1 : 0,
      isReady: r.ready.has(a) ? 1 : 0, isFinishBocBai: r.finished.has(a) ? 1 : 0,
    };
  }
  // The seats as one player sees them: his own first, then the others clockwise, empty as money null.
  function seatsFor(r, a) {
    const at = r.seats.indexOf(a), list = [];
    for (let i = 0; i < MAX_PLAYER; i++) {
      const p = r.seats[(at + i) % MAX_PLAYER];
      list.push(p ? info(r, p) : { nickname: null, money: null });
    }
    return list;
  }
  function roomInfo(r) {
    return { roomId: r.id, bet: r.bet, maxPlayer: MAX_PLAYER, currentPlayer: players(r).length, isPassword: r.password ? 1 : 0, gameType: r.gameType };
  }
  const readyAll = (r) => (players(r).length >= 2 && players(r).every((p) => p === r.banker || r.ready.has(p)) ? 1 : 0);
  function update(r) {
    for (const p of players(r)) if (p.socket) p.socket.emit('game_update_section', { status: 0, state: r.state, isReadyAll: readyAll(r), gameRoomInfo: roomInfo(r), gamePlayerInfos: seatsFor(r, p) });
  }
  function joinReply(r, a) {
    a.socket.emit('game_join_room', { status: 0, message: 'Vào phòng thành công', state: r.state, gameRoomInfo: roomInfo(r), gamePlayerInfos: seatsFor(r, a) });
  }
  function leave(a) {
    const r = roomOf(a);
    if (!r) return null;
    r.seats[r.seats.indexOf(a)] = null;
    r.ready.delete(a);
    if (r.banker === a) r.banker = players(r)[0] || null;
    if (!players(r).length) rooms.splice(rooms.indexOf(r), 1);
    else update(r);
    return r;
  }
  function seat(r, a) {
    leave(a);
    r.seats[r.seats.indexOf(null)] = a;
    if (!r.banker) r.banker = a;
    joinReply(r, a);
    update(r);
  }
  function create(a, gameType, roomType, bet, password) {
    const r = { id: nextRoomId++, gameType, roomType, bet, password: password || '', seats: Array(MAX_PLAYER).fill(null), banker: null, state: 0, ready: new Set(), finished: new Set(), hands: new Map(), deck: [] };
    rooms.push(r);
    return r;
  }
  const inRoom = (s, d, a, event) => {
    const r = roomOf(a);
    if (!r) s.emit(event, { status: 1, message: 'Bạn không ở trong phòng' });
    return r;
  };

  on('game_room_list', (s, d) => {
    const list = rooms.filter((r) => r.gameType === Number(d.gameType) && r.roomType === Number(d.roomType));
    s.emit('game_room_list', { status: 0, gameRooms: list.map(roomInfo) });
  });

  on('game_create_room', (s, d, a) => {
    const bet = Number(d.bet), roomType = Number(d.roomType);
    if (!(bet > 0)) return s.emit('game_create_room', { status: 1, message: 'Mức cược không hợp lệ' });
    if (a[moneyKey(roomType)] < bet * 5) return s.emit('game_create_room', { status: 2, message: 'Bạn không đủ tiền để tạo phòng này' });
    const r = create(a, Number(d.gameType), roomType, bet, String(d.password || ''));
    s.emit('game_create_room', { status: 0, message: 'Tạo phòng thành công', roomId: r.id });
    seat(r, a);
  });

  on('game_play_now', (s, d, a) => {
    const gameType = Number(d.gameType), roomType = Number(d.roomType), money = a[moneyKey(roomType)];
    let r = rooms.find((x) => x.gameType === gameType && x.roomType === roomType && !x.password && x.seats.includes(null) && x.bet <= money && !x.seats.includes(a));
    if (!r) {
      const bet = [500000, 100000, 50000, 10000, 1000].find((b) => b * 5 <= money);
      if (!bet) return s.emit('game_join_room', { status: 2, message: 'Bạn không đủ tiền để chơi' });
      r = create(a, gameType, roomType, bet, '');
    }
    seat(r, a);
  });

  on('game_join_room', (s, d, a) => {
    const r = rooms.find((x) => x.id === Number(d.roomId) && x.gameType === Number(d.gameType) && x.roomType === Number(d.roomType));
    if (!r) return s.emit('game_join_room', { status: 1, message: 'Phòng không tồn tại' });
    if (r.password && r.password !== String(d.password || '')) return s.emit('game_join_room', { status: 3, message: 'Sai mật khẩu phòng' });
    if (!r.seats.includes(null)) return s.emit('game_join_room', { status: 4, message: 'Phòng đã đầy' });
    if (a[moneyKey(r.roomType)] < r.bet) return s.emit('game_join_room', { status: 2, message: 'Bạn không đủ tiền để vào phòng' });
    if (r.seats.includes(a)) return joinReply(r, a);
    seat(r, a);
  });

  on('game_leave_room', (s, d, a) => {
    leave(a);
    s.emit('game_leave_room', { status: 0, message: 'Đã rời phòng' });
  });
  ctx.onDisconnect = (s, a) => { if (a) leave(a); };

  on('game_kick_room', (s, d, a) => {
    const r = inRoom(s, d, a, 'game_kick_room');
    if (!r) return;
    const target = players(r).find((p) => p.nickname === d.nickname);
    if (r.banker !== a || !target || target === a) return s.emit('game_kick_room', { status: 1, message: 'Chỉ chủ phòng mới mời được người chơi khác ra' });
    if (r.state !== 0) return s.emit('game_kick_room', { status: 2, message: 'Không thể mời ra khi đang chơi' });
    leave(target);
    if (target.socket) target.socket.emit('game_kick_room', { status: 0, message: 'Bạn đã bị chủ phòng mời ra khỏi bàn' });
  });

  on('game_ready', (s, d, a) => {
    const r = inRoom(s, d, a, 'game_ready');
    if (!r) return;
    if (r.state !== 0) return s.emit('game_ready', { status: 1, message: 'Ván đang diễn ra' });
    r.ready.add(a);
    s.emit('game_ready', { status: 0 });
    update(r);
  });

  on('game_start', (s, d, a) => {
    const r = inRoom(s, d, a, 'game_start');
    if (!r) return;
    if (r.banker !== a) return s.emit('game_start', { status: 1, message: 'Chỉ chủ phòng mới được bắt đầu' });
    if (r.state !== 0 || !readyAll(r)) return s.emit('game_start', { status: 2, message: 'Chưa đủ người sẵn sàng' });
    const short = players(r).find((p) => p[moneyKey(r.roomType)] < r.bet);
    if (short) return s.emit('game_start', { status: 3, message: short.nickname + ' không đủ tiền' });
    r.deck = shuffled();
    r.hands = new Map();
    r.finished = new Set();
    s.emit('game_start', { status: 0 });
    if (r.gameType === 13) {
      r.state = 1;
      for (const p of players(r)) {
        r.hands.set(p, [r.deck.pop(), r.deck.pop()]);
        const cards = r.hands.get(p);
        if (p.socket) p.socket.emit('game_start_notify', { status: 0, sum: xiDach(cards).points, gamePlayerInfo: Object.assign(info(r, p), { cardInfos: cards.map((value) => ({ value })) }) });
      }
      update(r);
    } else {
      for (const p of players(r)) r.hands.set(p, [r.deck.pop(), r.deck.pop(), r.deck.pop()]);
      finishBaCay(r);
    }
  });

  // xì dách: players draw in state 1, the banker in state 2 once every player has revealed.
  const canDraw = (r, a) => r.gameType === 13 && ((r.state === 1 && a !== r.banker) || (r.state === 2 && a === r.banker)) && !r.finished.has(a);

  on('game_boc_bai', (s, d, a) => {
    const r = inRoom(s, d, a, 'game_boc_bai');
    if (!r) return;
    const cards = r.hands.get(a);
    if (!canDraw(r, a) || !cards) return s.emit('game_boc_bai', { status: 1, message: 'Chưa đến lượt bốc bài' });
    if (cards.length >= 5) return s.emit('game_boc_bai', { status: 2, message: 'Đã đủ 5 lá' });
    cards.push(r.deck.pop());
    const hand = xiDach(cards);
    s.emit('game_boc_bai', { status: 0, result: hand.text, cardInfos: cards.map((value) => ({ value })), isFinishBocBai: cards.length >= 5 || hand.points > 21 ? 1 : 0 });
    for (const p of players(r)) if (p !== a && p.socket) p.socket.emit('game_boc_bai_notify', { nickName: a.nickname });
  });

  on('xi_dach_finish_boc_bai', (s, d, a) => {
    const r = inRoom(s, d, a, 'xi_dach_finish_boc_bai');
    if (!r) return;
    if (!canDraw(r, a)) return s.emit('xi_dach_finish_boc_bai', { status: 1, message: 'Chưa đến lượt' });
    r.finished.add(a);
    s.emit('xi_dach_finish_boc_bai', { status: 0 });
    if (a === r.banker) return finishXiDach(r);
    if (players(r).every((p) => p === r.banker || r.finished.has(p))) {
      r.state = 2;
      for (const p of players(r)) if (p.socket) p.socket.emit('xi_dach_state_change', { state: 2 });
      update(r);
    }
  });

  function settle(r, results) {
    const key = moneyKey(r.roomType);
    for (const [p, x] of results) { p[key] += x.moneyWin; ctx.moneyLog(p, 10, r.roomType, x.moneyWin, r.gameType === 13 ? 'xi_dach' : 'ba_cay'); }
    const infos = [...results].map(([p, x]) => ({
      nickname: p.nickname, isBanker: p === r.banker ? 1 : 0, cardInfos: r.hands.get(p).map((value) => ({ value })), overturn: 1,
      result: x.text, money: p[key], moneyWin: x.moneyWin, resultType: x.moneyWin > 0 ? 0 : x.moneyWin < 0 ? 1 : 2,
    }));
    log(`[round] room ${r.id} gameType ${r.gameType}: ${infos.map((i) => `${i.nickname} ${i.result} ${i.moneyWin}`).join(', ')}`);
    for (const p of players(r)) if (p.socket) p.socket.emit('game_finish', { status: 0, gamePlayerInfos: infos });
    r.state = 0;
    r.ready = new Set();
    r.finished = new Set();
    update(r);
  }

  function finishXiDach(r) {
    const bank = xiDach(r.hands.get(r.banker)), results = new Map([[r.banker, { text: bank.text, moneyWin: 0 }]]);
    for (const p of players(r)) {
      if (p === r.banker) continue;
      const hand = xiDach(r.hands.get(p));
      // a bust (quắc) or an under-16 hand (non) loses unless the banker is as bad
      let c = compareXiDach(hand, bank);
      if (hand.rank <= 1 && bank.rank <= 1) c = 0;
      const win = c > 0 ? r.bet : c < 0 ? -r.bet : 0;
      results.set(p, { text: hand.text, moneyWin: win });
      results.get(r.banker).moneyWin -= win;
    }
    settle(r, results);
  }

  function finishBaCay(r) {
    const hands = new Map(players(r).map((p) => [p, baCay(r.hands.get(p))]));
    const results = new Map(players(r).map((p) => [p, { text: hands.get(p).text, moneyWin: 0 }]));
    if (r.gameType === 24) {
      // chương: each player against the banker, the banker wins ties
      for (const p of players(r)) {
        if (p === r.banker) continue;
        const win = hands.get(p).score > hands.get(r.banker).score ? r.bet : -r.bet;
        results.get(p).moneyWin += win;
        results.get(r.banker).moneyWin -= win;
      }
    } else {
      // nhất ăn tất: the best hand takes every other player's bet (the banker wins a tie)
      const order = players(r).sort((x, y) => hands.get(y).score - hands.get(x).score || (y === r.banker) - (x === r.banker));
      const winner = order[0];
      for (const p of players(r)) if (p !== winner) { results.get(p).moneyWin -= r.bet; results.get(winner).moneyWin += r.bet; }
    }
    settle(r, results);
  }

  on('user_report', (s, d, a) => {
    const text = String(d.reportContent || '').trim();
    if (text.length < 5 || text.length > 100) return s.emit('user_report', { status: 1, message: 'Phản hồi phải có từ 5 - 100 ký tự' });
    log(`[report] ${a.nickname}: ${text}`);
    s.emit('user_report', { status: 0, message: 'Đã nhận phản hồi' });
  });
};
module.exports.shuffled = shuffled;
module.exports.rank = rank;
