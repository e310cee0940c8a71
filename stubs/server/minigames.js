// Game-server stand-in: the slot and mini games. Random reels with paytables, balances checked,
// histories kept per user, jackpot pools growing with each bet. roomType 0 plays with diamond,
// 1 with gold; roomId is the bet level.
const crypto = require('crypto');

const moneyKey = (roomType) => (Number(roomType) === 0 ? 'diamond' : 'gold');
const now = () => new Date().toISOString().replace('T', ' ').slice(0, 19);

module.exports = function minigames(ctx) {
  const { on, log } = ctx;
  let session = 1;
  const pools = new Map();      // "game:roomType:roomId" -> jackpot
  const histories = new Map();  // "game:userId" -> rows, newest first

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
    const result = jackpot ? 1 : moneyWin > 0 ? 2 : 0;
    remember('tam_quoc', a, { bet, result, receiveMoney: moneyWin, surplusMoney: a[key] });
    s.emit('mini_tam_quoc_start', { status: 0, slotMachines: cells, winLines, result, moneyWin, money: a[key], jackpot: pools.get(jp) });
  });

  on('mini_tam_quoc_play_history', (s, d, a) => {
    s.emit('mini_tam_quoc_play_history', { status: 0, playHistories: historyOf('tam_quoc', userOf(d, a).userId) });
  });

  Object.assign(ctx, { pool, pools, remember, historyOf, userOf, moneyKey, now });
};
