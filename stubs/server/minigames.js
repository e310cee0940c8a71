// Game-server stand-in: the slot and mini games. Random reels with paytables, balances checked,
// histories kept per user and money (room type), jackpot pools growing with each bet. roomType 0
// plays with diamond, 1 with gold; roomId is the bet level.
const crypto = require('crypto');

const { shuffled, rank } = require('./tables');

module.exports = function minigames(ctx) {
  const { on, log, moneyKey, now } = ctx;
  let session = 1;
  const pools = new Map();      // "game:roomType:roomId" -> jackpot
  const histories = new Map();  // "game:room:userId" -> rows, newest first (room: the money or room type played)

  function pool(game, roomType, roomId, base) {
    const key = `${game}:${roomType}:${roomId}`;
    if (!pools.has(key)) pools.set(key, base * 500);
    return key;
  }
  function remember(game, a, row) {
    const key = `${game}:${a.userId}`;
    const rows = histories.get(key) || [];
    rows.unshift(Object.assign({ session: String(session++), time: now() }, row));
    histories.set(key, rows.slice(0, 50));
  }
  const historyOf = (game, userId) => histories.get(`${game}:${userId}`) || [];
  const userOf = (d, a) => (d.userId ? ctx.accounts.find((x) => String(x.userId) === String(d.userId)) || a : a);

  // ---- Điêu Thuyền 3x5 slot (gameType 27): 20 lines over 5 reels of 3 rows, 7 symbols ----
  const LINES = [[1, 1, 1, 1, 1], [0, 0, 0, 0, 0], [2, 2, 2, 2, 2], [0, 1, 2, 1, 0], [2, 1, 0, 1, 2], [1, 0, 0, 0, 1], [1, 2, 2, 2, 1],
    [0, 0, 1, 2, 2], [2, 2, 1, 0, 0], [1, 2, 1, 0, 1], [1, 0, 1, 2, 1], [0, 1, 1, 1, 0], [2, 1, 1, 1, 2], [0, 1, 0, 1, 0],
    [2, 1, 2, 1, 2], [1, 1, 0, 1, 1], [1, 1, 2, 1, 1], [0, 0, 2, 0, 0], [2, 2, 0, 2, 2], [0, 2, 0, 2, 0]];
  const TAM_QUOC_BETS = [100, 1000, 10000];
  const JACKPOT_SYMBOL = 6;

  on('mini_tam_quoc_join_room', (s, d) => {
    const roomId = Math.min(Math.max(Number(d.roomId) || 0, 0), 2), bet = TAM_QUOC_BETS[roomId];
    s.emit('mini_tam_quoc_join_room', { status: 0, roomId, roomType: Number(d.roomType), bet, jackpot: pools.get(pool('tam_quoc', d.roomType, roomId, bet * LINES.length)) });
  });

  on('mini_tam_quoc_start', (s, d, a) => {
    const roomId = Math.min(Math.max(Number(d.roomId) || 0, 0), 2), lineBet = TAM_QUOC_BETS[roomId], bet = lineBet * LINES.length;
    const key = moneyKey(d.roomType), jp = pool('tam_quoc', d.roomType, roomId, bet);
    if (a[key] < bet) return s.emit('mini_tam_quoc_start', { status: 1, message: 'Bạn không đủ tiền để quay' });
    a[key] -= bet;
    pools.set(jp, pools.get(jp) + Math.floor(bet / 100));
    const cells = [...Array(15)].map(() => crypto.randomInt(7));
    let moneyWin = 0, jackpot = false;
    const winLines = [];
    LINES.forEach((line, i) => {
      const first = cells[line[0] * 5];
      let n = 1;
      while (n < 5 && cells[line[n] * 5 + n] === first) n++;
      if (n < 3) return;
      winLines.push(i + 1);
      if (n === 5 && first === JACKPOT_SYMBOL) { jackpot = true; return; }
      moneyWin += lineBet * (first + 1) * (n === 3 ? 2 : n === 4 ? 5 : 20);
    });
    if (jackpot) { moneyWin += pools.get(jp); pools.set(jp, bet * 500); }
    a[key] += moneyWin;
    ctx.moneyLog(a, 10, key === 'diamond' ? 0 : 1, moneyWin - bet, 'tam_quoc');
    const result = jackpot ? 1 : moneyWin > 0 ? 2 : 0;
    remember('tam_quoc:' + key, a, { bet, result, receiveMoney: moneyWin, surplusMoney: a[key] });
    s.emit('mini_tam_quoc_start', { status: 0, slotMachines: cells, winLines, result, moneyWin, money: a[key], jackpot: pools.get(jp) });
  });

  on('mini_tam_quoc_play_history', (s, d, a) => {
    s.emit('mini_tam_quoc_play_history', { status: 0, playHistories: historyOf('tam_quoc:' + moneyKey(d.roomType), userOf(d, a).userId) });
  });

  Object.assign(ctx, { pool, pools, remember, historyOf, userOf });
};

// ---- tài xỉu: a session loop per room type (0 diamond, 1 gold): bets, close, three dice, pay out ----
module.exports.taiXiu = function taiXiu(ctx) {
  const { on, io, log } = ctx;
  const BET_SECONDS = Number(process.env.TAI_XIU_BET_SECONDS || 40);
  const RESULT_SECONDS = Number(process.env.TAI_XIU_RESULT_SECONDS || 15);
  const rooms = [0, 1].map((roomType) => ({ roomType, session: 1, time: BET_SECONDS, state: 0, bets: new Map(), dices: [], results: [], last: null }));
  const wins = new Map(); // nickname -> total won
  const sum = (r, side) => [...r.bets.values()].reduce((s, b) => s + b[side], 0);
  const mine = (r, a) => r.bets.get(a) || { tai: 0, xiu: 0 };

  function state(r, a) {
    const m = mine(r, a), done = r.state !== 0 && r.last;
    return {
      status: 0, roomType: r.roomType, session: r.session, time: r.time, indexState: r.state, sumTai: sum(r, 'tai'), sumXiu: sum(r, 'xiu'),
      myTai: m.tai, myXiu: m.xiu, money: a[ctx.moneyKey(r.roomType)], histories: r.results.slice(-40),
      dices: done ? r.dices : [], total: done ? r.dices.reduce((s, d) => s + d, 0) : 0, result: done ? r.last : 0,
      moneyWin: done && r.paid ? r.paid.get(a) || 0 : 0,
    };
  }
  function broadcast(r) {
    for (const s of io.sockets.adapter.rooms.get('taixiu:' + r.roomType) || []) {
      const a = ctx.sessions.get(s);
      if (a) io.sockets.sockets.get(s).emit('tai_xiu_update_section', state(r, a));
    }
  }
  function settle(r) {
    r.dices = [1, 2, 3].map(() => crypto.randomInt(1, 7));
    const total = r.dices.reduce((s, d) => s + d, 0), result = total >= 11 ? 1 : 2, key = ctx.moneyKey(r.roomType);
    const st = sum(r, 'tai'), sx = sum(r, 'xiu');
    r.paid = new Map();
    for (const [a, b] of r.bets) {
      const side = b.tai > 0 ? 'tai' : 'xiu', put = b[side], mySum = side === 'tai' ? st : sx, other = side === 'tai' ? sx : st;
      // the bigger side is balanced: its excess over the other side goes back to its players
      const refund = mySum > other ? Math.floor(put * (mySum - other) / mySum) : 0;
      const won = (side === 'tai' ? 1 : 2) === result ? 2 * (put - refund) : 0;
      a[key] += refund + won;
      ctx.moneyLog(a, 10, r.roomType, refund + won - put, 'tai_xiu');
      r.paid.set(a, won);
      if (won) wins.set(a.nickname, (wins.get(a.nickname) || 0) + won - (put - refund));
      ctx.remember('tai_xiu:' + r.roomType, a, { session: String(r.session), dat: side === 'tai' ? 1 : 2, ve: result, cuoc: put, hoantra: refund, nhan: refund + won });
    }
    r.last = result;
    r.results.push(result);
    log(`[tai_xiu] room ${r.roomType} session ${r.session}: ${r.dices.join('-')} = ${total} ${result === 1 ? 'tai' : 'xiu'}`);
  }
  setInterval(() => {
    for (const r of rooms) {
      r.time--;
      if (r.time <= 0 && r.state === 0) { r.state = 1; r.time = RESULT_SECONDS; settle(r); }
      else if (r.time <= 0) { r.state = 0; r.time = BET_SECONDS; r.session++; r.bets = new Map(); r.last = null; r.paid = null; }
      broadcast(r);
    }
  }, 1000).unref();

  ctx.onSignIn = (s) => { s.leave('taixiu:1'); s.join('taixiu:0'); };

  on('tai_xiu_switch_room', (s, d, a) => {
    const r = rooms[Number(d.roomType) === 1 ? 1 : 0];
    s.leave('taixiu:0'); s.leave('taixiu:1'); s.join('taixiu:' + r.roomType);
    s.emit('tai_xiu_switch_room', Object.assign(state(r, a), { status: 0 }));
  });
  on('tai_xiu_leave_room', (s) => { s.leave('taixiu:0'); s.leave('taixiu:1'); });

  on('tai_xiu_put', (s, d, a) => {
    const r = rooms[Number(d.roomType) === 1 ? 1 : 0], key = ctx.moneyKey(r.roomType), put = d.taiXiuPutted || {};
    const tai = Math.floor(Number(put.tai) || 0), xiu = Math.floor(Number(put.xiu) || 0), m = mine(r, a);
    if (r.state !== 0) return s.emit('tai_xiu_put', { status: 1, message: 'Đã hết thời gian đặt cược' });
    if (tai < 0 || xiu < 0 || tai + xiu <= 0) return s.emit('tai_xiu_put', { status: 2, message: 'Số tiền đặt không hợp lệ' });
    if ((tai > 0 && (xiu > 0 || m.xiu > 0)) || (xiu > 0 && m.tai > 0)) return s.emit('tai_xiu_put', { status: 3, message: 'Không được đặt cả hai cửa' });
    if (a[key] < tai + xiu) return s.emit('tai_xiu_put', { status: 4, message: 'Bạn không đủ tiền' });
    a[key] -= tai + xiu;
    r.bets.set(a, { tai: m.tai + tai, xiu: m.xiu + xiu });
    s.emit('tai_xiu_put', state(r, a));
  });

  on('tai_xiu_play_history', (s, d, a) => {
    const r = rooms[Number(d.roomType) === 1 ? 1 : 0];
    s.emit('tai_xiu_play_history', { status: 0, histories: ctx.historyOf('tai_xiu:' + r.roomType, ctx.userOf(d, a).userId) });
  });
  on('tai_xiu_top', (s) => {
    const tops = [...wins].sort((x, y) => y[1] - x[1]).slice(0, 10).map(([nickname, money]) => ({ nickname, money }));
    s.emit('tai_xiu_top', { status: 0, tops });
  });
  on('tai_xiu_chat', (s, d, a) => {
    const message = String(d.message || '').trim().slice(0, 200);
    if (!message) return s.emit('tai_xiu_chat', { status: 1, message: 'Tin nhắn trống' });
    io.to('lobby').emit('tai_xiu_chat', { status: 0, nickname: a.nickname, message });
  });
};

// ---- mini poker (21), mini ba cây (22), cao thấp (23), kim cương (25), bom tấn (26) ----
module.exports.minis = function minis(ctx) {
  const { on, io, log } = ctx;
  const BETS = [100, 1000, 10000];
  const CAO_THAP_BETS = [1000, 10000, 50000, 100000, 500000]; // cao thấp has five rooms
  const noHu = []; // jackpot winners, newest first
  const level = (d, game) => Math.min(Math.max(Number(d.roomId) || 0, 0), game === 'mini_cao_thap' ? 4 : 2);
  const suit = (v) => Math.floor(v / 13);
  const jp = (game, d, bet) => ctx.pool(game, Number(d.roomType) === 1 ? 1 : 0, level(d, game), bet);

  // One paid spin: checks the balance, feeds the jackpot 1%, pays what the game computed.
  function spin(game, event, s, d, a, bet, play) {
    const key = ctx.moneyKey(d.roomType), pool = jp(game, d, bet);
    if (a[key] < bet) return s.emit(event, { status: 1, message: 'Bạn không đủ tiền' });
    a[key] -= bet;
    ctx.pools.set(pool, ctx.pools.get(pool) + Math.max(1, Math.floor(bet / 100)));
    const out = play();
    if (out.jackpot) {
      out.moneyWin += ctx.pools.get(pool);
      noHu.unshift({ nickname: a.nickname, game, money: ctx.pools.get(pool), time: ctx.now() });
      log(`[no_hu] ${a.nickname} ${game} ${ctx.pools.get(pool)}`);
      ctx.pools.set(pool, bet * 500);
    }
    a[key] += out.moneyWin;
    ctx.moneyLog(a, 10, key === 'diamond' ? 0 : 1, out.moneyWin - bet, game);
    ctx.remember(game + ':' + key, a, { bet, result: out.result, receiveMoney: out.moneyWin, surplusMoney: a[key] });
    delete out.jackpot;
    s.emit(event, Object.assign({ status: 0, money: a[key] }, out, { jackpot: ctx.pools.get(pool) }));
    pushJackpots();
  }
  function join(game, event, baseBet) {
    on(event, (s, d) => s.emit(event, { status: 0, roomId: level(d, game), roomType: Number(d.roomType), bet: baseBet(d), jackpot: ctx.pools.get(jp(game, d, baseBet(d))) }));
  }
  function history(game, event) {
    on(event, (s, d, a) => s.emit(event, { status: 0, histories: ctx.historyOf(game + ':' + ctx.moneyKey(d.roomType), ctx.userOf(d, a).userId) }));
  }

  // mini poker: 5 cards; result codes as the history rows name them
  function poker(cards) {
    const ranks = cards.map(rank).sort((x, y) => x - y), counts = Object.values(ranks.reduce((m, r) => (m[r] = (m[r] || 0) + 1, m), {})).sort((x, y) => y - x);
    const flush = cards.every((c) => suit(c) === suit(cards[0]));
    const royal = ranks.join() === '0,9,10,11,12';
    const straight = counts.length === 5 && (ranks[4] - ranks[0] === 4 || royal);
    if (straight && flush && royal) return { result: 1, mult: 0, jackpot: true };
    if (straight && flush) return { result: 2, mult: 1000 };
    if (counts[0] === 4) return { result: 3, mult: 150 };
    if (counts[0] === 3 && counts[1] === 2) return { result: 4, mult: 50 };
    if (flush) return { result: 5, mult: 20 };
    if (straight) return { result: 6, mult: 13 };
    if (counts[0] === 3) return { result: 7, mult: 8 };
    if (counts[0] === 2 && counts[1] === 2) return { result: 8, mult: 5 };
    const pairs = cards.map(rank).filter((r, i, all) => all.indexOf(r) !== i);
    if (pairs.some((r) => r === 0 || r >= 10)) return { result: 9, mult: 2.5 };
    return { result: 0, mult: 0 };
  }
  join('mini_poker', 'mini_poker_join_room', (d) => BETS[level(d)]);
  on('mini_poker_start', (s, d, a) => spin('mini_poker', 'mini_poker_start', s, d, a, BETS[level(d)], () => {
    const cards = shuffled().slice(0, 5), hand = poker(cards);
    return { cards, result: hand.result, moneyWin: Math.floor(BETS[level(d)] * hand.mult), jackpot: !!hand.jackpot };
  }));
  history('mini_poker', 'mini_poker_play_history');

  // mini ba cây: 3 cards; three aces take the jackpot, three of a kind x30, three faces x10, 9 points x2.5
  join('mini_ba_cay', 'mini_ba_cay_join_room', (d) => BETS[level(d)]);
  on('mini_ba_cay_start', (s, d, a) => spin('mini_ba_cay', 'mini_ba_cay_start', s, d, a, BETS[level(d)], () => {
    const cards = shuffled().slice(0, 3), r = cards.map(rank), bet = BETS[level(d)];
    const same = r[0] === r[1] && r[1] === r[2], faces = r.every((x) => x >= 10), points = r.reduce((t, x) => t + (x >= 9 ? 0 : x + 1), 0) % 10;
    const jackpot = same && r[0] === 0, mult = jackpot ? 0 : same ? 30 : faces ? 10 : points === 9 ? 2.5 : 0;
    return { cards, jackpot, result: jackpot ? 1 : mult > 0 ? 2 : 0, moneyWin: Math.floor(bet * mult) };
  }));
  history('mini_ba_cay', 'mini_ba_cay_play_history');

  // bom tấn: three reels of six symbols; three 5s take the jackpot, three of a kind pay (symbol + 2) x 5, a pair pays x1
  join('mini_bom_tan', 'mini_bom_tan_join_room', (d) => BETS[level(d)]);
  on('mini_bom_tan_start', (s, d, a) => spin('mini_bom_tan', 'mini_bom_tan_start', s, d, a, BETS[level(d)], () => {
    const reels = [0, 1, 2].map(() => crypto.randomInt(6)), bet = BETS[level(d)];
    const three = reels[0] === reels[1] && reels[1] === reels[2], pair = new Set(reels).size === 2, jackpot = three && reels[0] === 5;
    const moneyWin = jackpot ? 0 : three ? bet * (reels[0] + 2) * 5 : pair ? bet : 0;
    return { reels, jackpot, result: jackpot ? 1 : moneyWin > 0 ? 2 : 0, moneyWin };
  }));
  history('mini_bom_tan', 'mini_bom_tan_play_history');

  // kim cương: 3x3 cells, 20 lines 0-19 (a row for each reel), seven symbols; symbol 6 on a line takes the jackpot
  const KC_LINES = [];
  for (let i = 0; i < 27 && KC_LINES.length < 20; i++) KC_LINES.push([Math.floor(i / 9), Math.floor(i / 3) % 3, i % 3]);
  const kcPlay = new Map(); // userId -> room joined
  on('mini_kim_cuong_join_room', (s, d, a) => { kcPlay.set(a.userId, d); s.emit('mini_kim_cuong_join_room', { status: 0, roomId: level(d), roomType: Number(d.roomType) }); kimCuongMoney(s, d); });
  on('mini_kim_cuong_leave_room', (s, d, a) => { kcPlay.delete(a.userId); s.emit('mini_kim_cuong_leave_room', { status: 0 }); });
  on('mini_kim_cuong_start', (s, d, a) => {
    const lines = (Array.isArray(d.choiceLines) ? d.choiceLines : []).map(Number).filter((l) => l >= 0 && l < 20);
    if (!lines.length) return s.emit('mini_kim_cuong_start', { status: 2, message: 'Bạn chưa chọn Line' });
    const lineBet = BETS[level(d)];
    spin('mini_kim_cuong', 'mini_kim_cuong_start', s, d, a, lineBet * lines.length, () => {
      const cells = [...Array(9)].map(() => crypto.randomInt(7)), winSlot = Array(9).fill('false'), winLines = [];
      let moneyWin = 0, jackpot = false;
      for (const l of lines) {
        const rows = KC_LINES[l], sym = cells[rows[0] * 3];
        if (cells[rows[1] * 3 + 1] !== sym || cells[rows[2] * 3 + 2] !== sym) continue;
        winLines.push(l);
        rows.forEach((row, col) => { winSlot[row * 3 + col] = 'true'; });
        if (sym === 6) jackpot = true; else moneyWin += lineBet * (sym + 1) * 3;
      }
      return { slotMachines: cells, winLines, winSlot, jackpot, result: jackpot ? 1 : moneyWin > 0 ? 2 : 0, moneyWin };
    });
    kimCuongMoney(s, d);
  });
  function kimCuongMoney(s, d) { s.emit('mini_kim_cuong_update_section', { status: 0, miniKimCuongMoney: ctx.pools.get(jp('mini_kim_cuong', d, BETS[level(d)] * 20)) }); }
  on('mini_kim_cuong_play_history', (s, d, a) => {
    const rows = ctx.historyOf('mini_kim_cuong:' + ctx.moneyKey(d.roomType), ctx.userOf(d, a).userId).map((r) => Object.assign({ numberLineChoiced: 1 }, r));
    s.emit('mini_kim_cuong_play_history', { status: 0, miniKimCuongPlayHistories: rows });
  });

  // cao thấp: guess whether the next card is higher or lower (A highest); a right guess multiplies the pot
  const caoThap = new Map(); // userId -> turn
  const order = (v) => (rank(v) + 12) % 13; // 2 = 0 ... K = 11, A = 12
  function odds(card) {
    const o = order(card), higher = 12 - o, lower = o;
    return { high: higher ? 12 / higher : 0, low: lower ? 12 / lower : 0 };
  }
  function turnReply(t, extra) {
    const k = odds(t.card);
    return Object.assign({ status: 0, card: t.card, pot: t.pot, moneyHigh: Math.floor(t.pot * k.high), moneyLow: Math.floor(t.pot * k.low), isPlaying: true, session: String(t.session) }, extra);
  }
  join('mini_cao_thap', 'mini_cao_thap_join_room', (d) => CAO_THAP_BETS[level(d, 'mini_cao_thap')]);
  on('mini_cao_thap_start', (s, d, a) => {
    const bet = CAO_THAP_BETS[level(d, 'mini_cao_thap')], key = ctx.moneyKey(d.roomType), pool = jp('mini_cao_thap', d, bet);
    if (caoThap.has(a.userId)) return s.emit('mini_cao_thap_start', { status: 2, message: 'Lượt chơi chưa kết thúc' });
    if (a[key] < bet) return s.emit('mini_cao_thap_start', { status: 1, message: 'Bạn không đủ tiền' });
    a[key] -= bet;
    ctx.pools.set(pool, ctx.pools.get(pool) + Math.floor(bet / 100));
    const t = { d, bet, key, pool, cards: shuffled(), pot: bet, aces: 0, session: Date.now() % 1000000 };
    t.card = t.cards.pop();
    caoThap.set(a.userId, t);
    s.emit('mini_cao_thap_start', turnReply(t, { money: a[key], jackpot: ctx.pools.get(pool) }));
    pushJackpots();
  });
  function endTurn(a, t, won) {
    caoThap.delete(a.userId);
    a[t.key] += won;
    ctx.moneyLog(a, 10, t.key === 'diamond' ? 0 : 1, won - t.bet, 'mini_cao_thap');
    ctx.remember('mini_cao_thap:' + t.key, a, { bet: t.bet, result: t.aces >= 3 ? 1 : won > 0 ? 2 : 0, receiveMoney: won, surplusMoney: a[t.key] });
  }
  on('mini_cao_thap_choice', (s, d, a) => {
    const t = caoThap.get(a.userId);
    if (!t) return s.emit('mini_cao_thap_choice', { status: 1, message: 'Bạn chưa bắt đầu lượt chơi' });
    const choice = Number(d.choice) === 1 ? 'high' : 'low', k = odds(t.card)[choice], next = t.cards.pop();
    const right = choice === 'high' ? order(next) > order(t.card) : order(next) < order(t.card);
    t.card = next;
    if (!right || !k) {
      endTurn(a, t, 0);
      return s.emit('mini_cao_thap_choice', turnReply(t, { pot: 0, moneyHigh: 0, moneyLow: 0, isPlaying: false, message: 'Bạn đã thua', money: a[t.key], jackpot: ctx.pools.get(t.pool) }));
    }
    t.pot = Math.floor(t.pot * k);
    if (rank(next) === 0 && ++t.aces >= 3) {
      const won = t.pot + ctx.pools.get(t.pool);
      noHu.unshift({ nickname: a.nickname, game: 'mini_cao_thap', money: ctx.pools.get(t.pool), time: ctx.now() });
      ctx.pools.set(t.pool, t.bet * 500);
      endTurn(a, t, won);
      return s.emit('mini_cao_thap_choice', turnReply(t, { pot: won, isPlaying: false, message: 'Nổ hũ ' + won, money: a[t.key], jackpot: ctx.pools.get(t.pool) }));
    }
    s.emit('mini_cao_thap_choice', turnReply(t, { money: a[t.key], jackpot: ctx.pools.get(t.pool) }));
  });
  on('mini_cao_thap_new_turn', (s, d, a) => {
    const t = caoThap.get(a.userId);
    if (!t) return s.emit('mini_cao_thap_new_turn', { status: 1, message: 'Bạn chưa bắt đầu lượt chơi' });
    endTurn(a, t, t.pot);
    s.emit('mini_cao_thap_new_turn', { status: 0, moneyWin: t.pot, money: a[t.key] });
  });
  on('mini_cao_thap_leave_room', (s, d, a) => { const t = caoThap.get(a.userId); if (t) endTurn(a, t, t.pot); s.emit('mini_cao_thap_leave_room', { status: 0 }); });
  for (const g of ['mini_poker', 'mini_ba_cay', 'mini_bom_tan']) on(g + '_leave_room', (s) => s.emit(g + '_leave_room', { status: 0 }));
  history('mini_cao_thap', 'mini_cao_thap_play_history');

  // jackpots of every game, bet level and room type, pushed after each bet and every 5 s
  function rows(game, base, n = 3) {
    return [0, 1].map((roomType) => [...Array(n)].map((_, i) => ctx.pools.get(ctx.pool(game, roomType, i, base(i)))));
  }
  function jackpots() {
    return {
      status: 0, miniPokerRoom: rows('mini_poker', (i) => BETS[i]), miniBaCayRoom: rows('mini_ba_cay', (i) => BETS[i]),
      miniCaoThapRoom: rows('mini_cao_thap', (i) => CAO_THAP_BETS[i], 5), miniKimCuongRoom: rows('mini_kim_cuong', (i) => BETS[i] * 20),
      miniBomTanRoom: rows('mini_bom_tan', (i) => BETS[i]), miniTamQuocRoom: rows('tam_quoc', (i) => [100, 1000, 10000][i] * 20),
    };
  }
  let pending = null;
  function pushJackpots() { if (!pending) pending = setTimeout(() => { pending = null; io.to('lobby').emit('update_mini_game_room_money', jackpots()); }, 200); }
  setInterval(pushJackpots, 5000).unref();
  const signIn = ctx.onSignIn;
  ctx.onSignIn = (s, a) => { if (signIn) signIn(s, a); s.emit('update_mini_game_room_money', jackpots()); };
  on('get_no_hu_list', (s) => s.emit('get_no_hu_list', { status: 0, noHuInfos: noHu.slice(0, 30) }));
};
