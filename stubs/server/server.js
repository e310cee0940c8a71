// Stand-in for the game server (a game's server is not rebuilt): socket.io 4 on 127.0.0.1, path
// /api-gateway/. It keeps accounts in memory, answers each event the client sends from the request
// and its state, and prints each event it receives and each OTP code it sends (its log stands in
// for the SMS). A line "maintenance MESSAGE" on its stdin broadcasts system_maintenance_notify;
// a line "drop" closes every connection (the clients reconnect); profile.js reads "agent" and "giftcode".
// Usage: node server.js PORT
const http = require('http');
const zlib = require('zlib');
const crypto = require('crypto');
const readline = require('readline');
const { Server } = require('socket.io');

const port = Number(process.argv[2] || 3000);
const VERSION = 1;
const START_GOLD = 1000000;
const START_DIAMOND = 1000000;

const accounts = [];          // every account
const sessions = new Map();   // socket id -> account
const captchas = new Map();   // captcha id -> code
let nextUserId = 1000;

function log(...args) { console.log(...args); }
function code6() { return String(crypto.randomInt(100000, 1000000)); }
function token() { return crypto.randomBytes(16).toString('hex'); }
function hash(password) { return crypto.createHash('sha256').update(String(password)).digest('hex'); }
// roomType 0 (VIP) plays with diamond, 1 with gold
const moneyKey = (roomType) => (Number(roomType) === 0 ? 'diamond' : 'gold');
const now = () => new Date().toISOString().replace('T', ' ').slice(0, 19);

function newAccount(fields) {
  const a = Object.assign({
    userId: nextUserId++, userName: '', passwordHash: '', nickname: null, fbId: null,
    gold: START_GOLD, diamond: START_DIAMOND, diamondSafe: 0, userType: 0, auth: 0, phone: null,
    state: 0, token: null, codes: {},
  }, fields);
  accounts.push(a);
  return a;
}
const byName = (n) => accounts.find((a) => a.userName && a.userName.toLowerCase() === String(n || '').toLowerCase());
const byNickname = (n) => accounts.find((a) => a.nickname && a.nickname.toLowerCase() === String(n || '').toLowerCase());

function userInfo(a) {
  return {
    userId: a.userId, nickname: a.nickname, userName: a.userName, token: a.token, gold: a.gold,
    diamond: a.diamond, diamondSafe: a.diamondSafe, userType: a.userType, auth: a.auth,
  };
}
function appConfig() {
  return {
    version: VERSION, isShowAgency: 1, fanPageLink: `http://127.0.0.1:${port}/fanpage`,
    messageLink: `http://127.0.0.1:${port}/message`, phoneNumber: '0900000000',
  };
}

// A one-time code: printed to the log, the stand-in for the SMS.
function sendCode(a, purpose) {
  const c = code6();
  a.codes[purpose] = c;
  log(`[otp] ${purpose} ${a.nickname || a.userName}: ${c}`);
  return c;
}
function takeCode(a, purpose, given) {
  const ok = a.codes[purpose] && String(given || '').trim() === a.codes[purpose];
  if (ok) delete a.codes[purpose];
  return ok;
}

// ---- captcha image: a PNG of the code's digits, served over HTTP on the same port ----
const DIGITS = ['111101101101111', '010110010010111', '111001111100111', '111001111001111', '101101111001001',
  '111100111001111', '111100111101111', '111001001001001', '111101111101111', '111101111001111'];
function crc32(buf) {
  let c, crc = 0xffffffff;
  for (let n = 0; n < buf.length; n++) {
    c = (crc ^ buf[n]) & 0xff;
    for (let k = 0; k < 8; k++) c = c & 1 ? 0xedb88320 ^ (c >>> 1) : c >>> 1;
    crc = (crc >>> 8) ^ c;
  }
  return (crc ^ 0xffffffff) >>> 0;
}
function chunk(type, data) {
  const len = Buffer.alloc(4); len.writeUInt32BE(data.length);
  const td = Buffer.concat([Buffer.from(type), data]);
  const crc = Buffer.alloc(4); crc.writeUInt32BE(crc32(td));
  return Buffer.concat([len, td, crc]);
}
function captchaPng(text) {
  const scale = 4, w = (text.length * 4 + 1) * scale, h = 7 * scale;
  const rows = [];
  for (let y = 0; y < h; y++) {
    const row = Buffer.alloc(w + 1, 255); row[0] = 0;
    const gy = Math.floor(y / scale) - 1;
    for (let x = 0; x < w; x++) {
      const gx = Math.floor(x / scale) - 1, d = Math.floor(gx / 4), col = gx % 4;
      if (gy >= 0 && gy < 5 && gx >= 0 && col < 3 && d < text.length && DIGITS[+text[d]][gy * 3 + col] === '1') row[x + 1] = 0;
    }
    rows.push(row);
  }
  const ihdr = Buffer.alloc(13);
  ihdr.writeUInt32BE(w, 0); ihdr.writeUInt32BE(h, 4); ihdr[8] = 8; ihdr[9] = 0;
  return Buffer.concat([Buffer.from([0x89, 0x50, 0x4e, 0x47, 0x0d, 0x0a, 0x1a, 0x0a]), chunk('IHDR', ihdr),
    chunk('IDAT', zlib.deflateSync(Buffer.concat(rows))), chunk('IEND', Buffer.alloc(0))]);
}

const httpServer = http.createServer((req, res) => {
  const m = /^\/captcha\/(\w+)\.png$/.exec(req.url);
  if (m && captchas.has(m[1])) {
    res.writeHead(200, { 'Content-Type': 'image/png' });
    res.end(captchaPng(captchas.get(m[1])));
  } else {
    res.writeHead(404); res.end();
  }
});

const io = new Server(httpServer, { path: '/api-gateway/', cors: { origin: '*' } });

// ---- event registry: each handler gets (socket, data, account) and returns nothing ----
const handlers = {};
function on(event, handler, needsLogin = true) { handlers[event] = { handler, needsLogin }; }
const ctx = { io, on, log, accounts, sessions, byName, byNickname, userInfo, sendCode, takeCode, newAccount, code6, port, hash, moneyKey, now };

function signIn(socket, a, event) {
  a.token = a.token || token();
  sessions.set(socket.id, a);
  a.socket = socket;
  socket.join('lobby');
  if (ctx.onSignIn) ctx.onSignIn(socket, a);
  socket.emit(event, { status: 0, message: 'Đăng nhập thành công', userInfo: userInfo(a), appConfig: appConfig() });
}

on('register', (s, d) => {
  const userName = String(d.userName || '').trim(), password = String(d.password || '');
  if (!userName || !password) return s.emit('register', { status: 1, message: 'Tên đăng nhập và mật khẩu không được để trống' });
  if (userName.length < 4 || password.length < 6) return s.emit('register', { status: 2, message: 'Tên đăng nhập từ 4 ký tự, mật khẩu từ 6 ký tự' });
  if (byName(userName)) return s.emit('register', { status: 3, message: 'Tên đăng nhập đã tồn tại' });
  newAccount({ userName, passwordHash: hash(password) });
  s.emit('register', { status: 0, message: 'Đăng ký thành công' });
}, false);

on('login', (s, d) => {
  if (d.type === 'FACEBOOK') {
    const m = /^fb\.(\w+)\.\w+$/.exec(String(d.password || ''));
    if (!m) return s.emit('login', { status: 1, message: 'Đăng nhập Facebook thất bại' });
    const a = accounts.find((x) => x.fbId === m[1]) || newAccount({ fbId: m[1] });
    if (a.state === 1) return s.emit('login', { status: 4, message: 'Tài khoản đã bị khóa' });
    return signIn(s, a, 'login');
  }
  const a = byName(d.userName);
  if (!a || a.passwordHash !== hash(d.password)) {
    const id = token().slice(0, 12);
    captchas.set(id, code6().slice(0, 4));
    return s.emit('login', { status: 1, message: 'Sai tên đăng nhập hoặc mật khẩu', captchaImageUrl: `http://127.0.0.1:${port}/captcha/${id}.png` });
  }
  if (a.state === 1) return s.emit('login', { status: 4, message: 'Tài khoản đã bị khóa' });
  signIn(s, a, 'login');
}, false);

on('login_token', (s, d) => {
  const a = d.token && accounts.find((x) => x.token === d.token);
  if (!a) return s.emit('login_token', { status: 1, message: 'Phiên đăng nhập đã hết hạn' });
  signIn(s, a, 'login_token');
}, false);

on('register_nickname', (s, d, a) => {
  const nickname = String(d.nickname || '').trim();
  if (a.nickname) return s.emit('register_nickname', { status: 1, message: 'Tài khoản đã có tên nhân vật' });
  if (nickname.length < 4 || nickname.length > 20 || !/^[\p{L}\p{N}_ ]+$/u.test(nickname)) return s.emit('register_nickname', { status: 2, message: 'Tên nhân vật không hợp lệ' });
  if (byNickname(nickname)) return s.emit('register_nickname', { status: 3, message: 'Tên nhân vật đã tồn tại' });
  a.nickname = nickname;
  s.emit('register_nickname', { status: 0, message: 'Đặt tên thành công', userInfo: userInfo(a) });
});

on('logout', (s, d, a) => {
  sessions.delete(s.id);
  a.token = null;
  s.emit('logout', { status: 0, message: 'Đăng xuất thành công' });
});

on('forgot_password', (s, d) => {
  const a = byName(d.userName);
  if (!a) return s.emit('forgot_password', { status: 1, message: 'Tài khoản không tồn tại' });
  sendCode(a, 'forgot_password');
  s.emit('forgot_password', { status: 0, message: 'Mã xác nhận đã được gửi' });
}, false);

on('enter_code_forgot_password', (s, d) => {
  const a = byName(d.userName);
  if (!a || !takeCode(a, 'forgot_password', d.code)) return s.emit('enter_code_forgot_password', { status: 1, message: 'Mã xác nhận không đúng' });
  a.passwordHash = hash(d.password);
  a.token = null;
  s.emit('enter_code_forgot_password', { status: 0, message: 'Đổi mật khẩu thành công' });
}, false);

for (const file of ['./tables', './minigames', './profile']) {
  try { require(file)(ctx); } catch (e) { if (e.code !== 'MODULE_NOT_FOUND') throw e; }
}
require('./minigames').taiXiu(ctx);
require('./minigames').minis(ctx);

io.on('connection', (socket) => {
  log(`[connect] ${socket.id}`);
  socket.onAny((event, data) => {
    log(`[event] ${event} ${JSON.stringify(data === undefined ? {} : data)}`);
    const h = handlers[event];
    const a = sessions.get(socket.id);
    if (!h) return;
    if (h.needsLogin && !a) return socket.emit(event, { status: 401, message: 'Bạn chưa đăng nhập' });
    try { h.handler(socket, data || {}, a); } catch (e) { log(`[error] ${event}: ${e.stack}`); }
  });
  socket.on('disconnect', () => {
    const a = sessions.get(socket.id);
    if (a && a.socket === socket) a.socket = null;
    sessions.delete(socket.id);
    if (ctx.onDisconnect) ctx.onDisconnect(socket, a);
    log(`[disconnect] ${socket.id}`);
  });
});

readline.createInterface({ input: process.stdin }).on('line', (line) => {
  const m = /^maintenance\s+(.*)$/.exec(line.trim());
  if (m) { io.emit('system_maintenance_notify', { message: m[1] }); log(`[broadcast] system_maintenance_notify ${m[1]}`); }
  if (ctx.operator) ctx.operator(line.trim());
  if (line.trim() === 'drop') { for (const s of io.sockets.sockets.values()) s.conn.close(); log('[broadcast] dropped every connection'); }
});

httpServer.listen(port, '127.0.0.1', () => log(`[listening] 127.0.0.1:${port} path /api-gateway/`));
