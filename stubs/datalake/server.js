#!/usr/bin/env node
// Stand-in for the Azure Data Lake Storage Gen2 (dfs) endpoint, for tests and local runs.
//
// Azurite serves Blob and Table storage but has no dfs API, and with an IP-style endpoint
// (http://127.0.0.1:PORT/ACCOUNT) the .NET Data Lake SDK sends its dfs calls to the blob URL.
// This server stands in front of Azurite's blob port. It performs the dfs calls the project makes
// (create file or directory, append, flush, rename, delete, list paths) on Azurite's blobs through
// Azurite's own Blob REST API, signed with the account's Shared Key, and forwards every other request
// unchanged, so Blob clients, Data Lake clients and leases all see one account.
//   - a directory is a zero-length block blob with metadata hdi_isfolder=true; creating a path (or
//     uploading a blob through this server) also creates the marker blobs of its parent directories;
//   - append stages a block whose id holds its position; flush commits the staged blocks up to the
//     flush position behind the blob's committed blocks;
//   - rename copies the blob (a directory: its marker and every blob under it) and deletes the source;
//     a lease given on the source is taken over by the destination, as on a real hierarchical account.
//
// Usage: node server.js --port P --blob http://127.0.0.1:B [--account NAME] [--key BASE64KEY]
//   or the environment variables DATALAKE_PORT, DATALAKE_BLOB, DATALAKE_ACCOUNT, DATALAKE_KEY.
//   Account and key default to Azurite's built-in development account. Prints one "ready" line.
'use strict';
const http = require('http');
const crypto = require('crypto');

const arg = {};
for (let i = 2; i + 1 < process.argv.length; i += 2) arg[process.argv[i].replace(/^--/, '')] = process.argv[i + 1];
const PORT = Number(arg.port || process.env.DATALAKE_PORT || 0);
const BLOB = new URL(arg.blob || process.env.DATALAKE_BLOB || 'http://127.0.0.1:10000');
const ACCOUNT = arg.account || process.env.DATALAKE_ACCOUNT || 'devstoreaccount1';
const KEY = Buffer.from(arg.key || process.env.DATALAKE_KEY ||
  'Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==', 'base64');
const VERSION = '2021-10-04';
const FOLDER = 'x-ms-meta-hdi_isfolder';
const DFS_CODES = { BlobNotFound: 'PathNotFound', BlobAlreadyExists: 'PathAlreadyExists', ContainerNotFound: 'FilesystemNotFound',
  LeaseIdMismatchWithBlobOperation: 'LeaseIdMismatch', LeaseNotPresentWithBlobOperation: 'LeaseNotPresent' };
const CONDITIONS = ['if-match', 'if-none-match', 'if-modified-since', 'if-unmodified-since', 'x-ms-lease-id'];

class DfsError extends Error {
  constructor(status, code, message) { super(message || code); this.status = status; this.code = code; }
}

const encPath = (name) => name.split('/').map(encodeURIComponent).join('/');
const xmlText = (s) => s.replace(/&lt;/g, '<').replace(/&gt;/g, '>').replace(/&quot;/g, '"').replace(/&apos;/g, "'").replace(/&amp;/g, '&');
const tag = (xml, name) => { const m = new RegExp(`<${name}>([\\s\\S]*?)</${name}>`).exec(xml); return m ? xmlText(m[1]) : undefined; };
const pick = (headers, names) => Object.fromEntries(names.filter((n) => headers[n] !== undefined).map((n) => [n, headers[n]]));

// One request to Azurite's Blob API, signed with Shared Key.
function blob(method, container, name, query, headers, body) {
  const path = `/${ACCOUNT}/${container}` + (name ? '/' + encPath(name) : '');
  const q = Object.entries(query || {}).filter(([, v]) => v !== undefined);
  const h = { 'x-ms-date': new Date().toUTCString(), 'x-ms-version': VERSION, ...headers };
  if (body || method === 'PUT') h['content-length'] = String(body ? body.length : 0);
  const lower = Object.fromEntries(Object.entries(h).map(([k, v]) => [k.toLowerCase(), String(v)]));
  const sig = [method, 'content-encoding', 'content-language', 'content-length', 'content-md5', 'content-type', 'date',
    'if-modified-since', 'if-match', 'if-none-match', 'if-unmodified-since', 'range']
    .map((k, i) => (i === 0 ? k : (k === 'content-length' && lower[k] === '0') ? '' : lower[k] || '')).join('\n') + '\n' +
    Object.keys(lower).filter((k) => k.startsWith('x-ms-')).sort().map((k) => `${k}:${lower[k].trim()}\n`).join('') +
    `/${ACCOUNT}${path}` + q.map(([k, v]) => [k.toLowerCase(), v]).sort().map(([k, v]) => `\n${k}:${v}`).join('');
  h.authorization = `SharedKey ${ACCOUNT}:${crypto.createHmac('sha256', KEY).update(sig, 'utf8').digest('base64')}`;
  const qs = q.length ? '?' + q.map(([k, v]) => `${k}=${encodeURIComponent(v)}`).join('&') : '';
  return new Promise((resolve, reject) => {
    const req = http.request({ host: BLOB.hostname, port: BLOB.port, method, path: path + qs, headers: h }, (res) => {
      const chunks = [];
      res.on('data', (c) => chunks.push(c));
      res.on('end', () => resolve({ status: res.statusCode, headers: res.headers, body: Buffer.concat(chunks) }));
    });
    req.on('error', reject);
    req.end(body);
  });
}

// Azurite's answer, failing with its error code in the dfs form when it is not one of the expected statuses.
async function ok(promise, ...statuses) {
  const r = await promise;
  if (statuses.includes(r.status)) return r;
  const code = r.headers['x-ms-error-code'] || 'InternalError';
  throw new DfsError(r.status, DFS_CODES[code] || code, tag(r.body.toString(), 'Message'));
}

const props = async (fs, name) => { const r = await blob('HEAD', fs, name); return r.status === 200 ? r.headers : null; };

// Every blob whose name starts with prefix: {name, etag, lastModified, length, folder}.
async function listBlobs(fs, prefix) {
  const out = [];
  let marker;
  do {
    const r = await ok(blob('GET', fs, '', { comp: 'list', include: 'metadata', marker, prefix: prefix || undefined, restype: 'container' }), 200);
    const xml = r.body.toString();
    for (const m of xml.matchAll(/<Blob>([\s\S]*?)<\/Blob>/g)) {
      out.push({ name: tag(m[1], 'Name'), etag: tag(m[1], 'Etag'), lastModified: tag(m[1], 'Last-Modified'),
        length: Number(tag(m[1], 'Content-Length') || 0), folder: /<hdi_isfolder>true<\/hdi_isfolder>/i.test(m[1]) });
    }
    marker = tag(xml, 'NextMarker') || undefined;
  } while (marker);
  return out;
}

async function ensureParents(fs, name) {
  const parts = name.split('/');
  for (let i = 1; i < parts.length; i++) {
    await blob('PUT', fs, parts.slice(0, i).join('/'), {}, { 'x-ms-blob-type': 'BlockBlob', [FOLDER]: 'true', 'if-none-match': '*' });
  }
}

// What a path is: {kind: 'file'|'dir', headers} (headers only when the path has its own blob), or null.
async function pathKind(fs, name) {
  const h = await props(fs, name);
  if (h) return { kind: h[FOLDER] === 'true' ? 'dir' : 'file', headers: h };
  const r = await ok(blob('GET', fs, '', { comp: 'list', maxresults: '1', prefix: name + '/', restype: 'container' }), 200);
  return /<Blob>/.test(r.body.toString()) ? { kind: 'dir' } : null;
}

function blobHeaders(h) {
  const out = {};
  for (const p of ['cache-control', 'content-disposition', 'content-encoding', 'content-language', 'content-type']) {
    if (h['x-ms-' + p] !== undefined) out['x-ms-blob-' + p] = h['x-ms-' + p];
  }
  for (const kv of (h['x-ms-properties'] || '').split(',').filter(Boolean)) {
    const i = kv.indexOf('=');
    out['x-ms-meta-' + kv.slice(0, i).trim()] = Buffer.from(kv.slice(i + 1), 'base64').toString();
  }
  return out;
}

const blockId = (pos) => Buffer.from('dfs-' + String(pos).padStart(16, '0')).toString('base64');
const blockPos = (id) => { const m = /^dfs-(\d{16})$/.exec(Buffer.from(id, 'base64').toString()); return m ? Number(m[1]) : -1; };

async function flush(fs, name, position, h) {
  const cur = await props(fs, name);
  if (!cur) throw new DfsError(404, 'PathNotFound');
  const list = (await ok(blob('GET', fs, name, { blocklisttype: 'all', comp: 'blocklist' }, pick(h, ['x-ms-lease-id'])), 200)).body.toString();
  const blocks = (section) => [...(tag(list, section) || '').matchAll(/<Block>([\s\S]*?)<\/Block>/g)]
    .map((m) => ({ id: tag(m[1], 'Name'), size: Number(tag(m[1], 'Size')) }));
  const committed = blocks('CommittedBlocks').map((b) => `<Committed>${b.id}</Committed>`);
  let length = Number(cur['content-length']);
  if (length > 0 && committed.length === 0) { // content written in one piece: keep it as the first block
    const data = (await ok(blob('GET', fs, name), 200)).body;
    await ok(blob('PUT', fs, name, { blockid: blockId(0), comp: 'block' }, pick(h, ['x-ms-lease-id']), data), 201);
    committed.push(`<Uncommitted>${blockId(0)}</Uncommitted>`);
  }
  const staged = new Map(blocks('UncommittedBlocks').map((b) => [blockPos(b.id), b]));
  const added = [];
  while (length < position && staged.has(length)) { const b = staged.get(length); added.push(`<Uncommitted>${b.id}</Uncommitted>`); length += b.size; }
  if (length !== position) throw new DfsError(400, 'InvalidFlushPosition', 'The uploaded data is not contiguous or the position query parameter value is not equal to the length of the file after appending the uploaded data.');
  const keep = {};
  for (const [k, v] of Object.entries(cur)) {
    if (k.startsWith('x-ms-meta-')) keep[k] = v;
    else if (['cache-control', 'content-disposition', 'content-encoding', 'content-language', 'content-type'].includes(k)) keep['x-ms-blob-' + k] = v;
  }
  const body = Buffer.from(`<?xml version="1.0" encoding="utf-8"?><BlockList>${committed.join('')}${added.join('')}</BlockList>`);
  return ok(blob('PUT', fs, name, { comp: 'blocklist' }, { ...keep, ...blobHeaders(h), ...pick(h, CONDITIONS) }, body), 201);
}

async function removeTree(fs, name, h, recursive) {
  const what = await pathKind(fs, name);
  if (!what) throw new DfsError(404, 'PathNotFound', 'The specified path does not exist.');
  const children = what.kind === 'dir' ? await listBlobs(fs, name + '/') : [];
  if (children.length && !recursive) throw new DfsError(409, 'DirectoryNotEmpty', 'The recursive query parameter value must be true to delete a non-empty directory.');
  if (what.headers) await ok(blob('DELETE', fs, name, {}, pick(h, CONDITIONS)), 202);
  for (const c of children.reverse()) await ok(blob('DELETE', fs, c.name), 202, 404);
}

async function rename(fs, name, h) {
  const src = new URL(h['x-ms-rename-source'], 'http://x');
  const [, srcFs, ...rest] = src.pathname.split('/');
  const from = decodeURIComponent(rest.join('/'));
  const what = await pathKind(srcFs, from);
  if (!what) throw new DfsError(404, 'SourcePathNotFound', 'The source path for a rename operation does not exist.');
  const copy = (a, b, headers) => ok(blob('PUT', fs, b, {}, { 'x-ms-copy-source': `${BLOB.origin}/${ACCOUNT}/${srcFs}/${encPath(a)}`, ...headers }), 202);
  const leaseId = h['x-ms-source-lease-id'];
  const children = what.kind === 'dir' ? await listBlobs(srcFs, from + '/') : [];
  let res;
  if (what.headers) {
    try {
      res = await copy(from, name, pick(h, CONDITIONS));
    } catch (e) {
      if (e.status === 412 && h['if-none-match'] === '*') throw new DfsError(409, 'PathAlreadyExists', 'The specified path already exists.');
      throw e;
    }
    const del = await blob('DELETE', srcFs, from, {}, leaseId ? { 'x-ms-lease-id': leaseId } : {});
    if (del.status !== 202) { // the source is leased by another: leave it as it was
      await blob('DELETE', fs, name);
      await ok(Promise.resolve(del), 202);
    }
    if (leaseId) {
      const fixed = what.headers['x-ms-lease-duration'] === 'fixed';
      await ok(blob('PUT', fs, name, { comp: 'lease' }, { 'x-ms-lease-action': 'acquire', 'x-ms-lease-duration': fixed ? '15' : '-1', 'x-ms-proposed-lease-id': leaseId }), 201);
    }
  }
  for (const c of children) {
    const to = name + c.name.slice(from.length);
    await copy(c.name, to, {});
    await ok(blob('DELETE', srcFs, c.name), 202);
  }
  await ensureParents(fs, name);
  return res;
}

async function listPaths(fs, q) {
  const dir = (q.get('directory') || '').replace(/\/+$/, '');
  const recursive = q.get('recursive') === 'true';
  const prefix = dir ? dir + '/' : '';
  const all = await listBlobs(fs, prefix);
  if (dir && !all.length && !(await props(fs, dir))) throw new DfsError(404, 'PathNotFound', 'The specified path does not exist.');
  const found = new Map();
  for (const b of all) {
    const parts = b.name.slice(prefix.length).split('/');
    const depth = recursive ? parts.length : 1;
    for (let i = 1; i <= depth; i++) {
      const p = prefix + parts.slice(0, i).join('/');
      const isDir = i < parts.length || b.folder;
      if (!isDir || !found.has(p) || p === b.name) found.set(p, { name: p, isDirectory: isDir, length: isDir ? 0 : b.length, etag: b.etag, lastModified: b.lastModified });
    }
  }
  const sorted = [...found.values()].sort((a, b) => (a.name.replace(/\//g, '\0') < b.name.replace(/\//g, '\0') ? -1 : 1));
  const after = q.get('continuation') ? Buffer.from(q.get('continuation'), 'base64').toString() : null;
  const start = after === null ? 0 : sorted.findIndex((p) => p.name.replace(/\//g, '\0') > after.replace(/\//g, '\0'));
  const max = Math.min(Number(q.get('maxResults') || q.get('maxresults') || 5000), 5000);
  const page = start < 0 ? [] : sorted.slice(start, start + max);
  const more = start >= 0 && start + max < sorted.length;
  const paths = page.map((p) => Object.assign({ name: p.name }, p.isDirectory ? { isDirectory: 'true' } : {},
    { contentLength: String(p.length), lastModified: p.lastModified, etag: p.etag.replace(/"/g, ''),
      owner: '$superuser', group: '$superuser', permissions: p.isDirectory ? 'rwxr-x---' : 'rw-r-----' }));
  return { body: JSON.stringify({ paths }), continuation: more ? Buffer.from(page[page.length - 1].name).toString('base64') : undefined };
}

const readBody = (req) => new Promise((resolve, reject) => {
  const chunks = [];
  req.on('data', (c) => chunks.push(c));
  req.on('end', () => resolve(Buffer.concat(chunks)));
  req.on('error', reject);
});

async function dfs(req, res, fs, name, q) {
  const h = req.headers;
  const body = await readBody(req);
  const out = { 'x-ms-request-id': crypto.randomUUID(), 'x-ms-version': h['x-ms-version'] || VERSION };
  if (h['x-ms-client-request-id']) out['x-ms-client-request-id'] = h['x-ms-client-request-id'];
  const send = (status, r, extra = {}, data = '') => {
    if (r) { out.etag = r.headers.etag; out['last-modified'] = r.headers['last-modified']; }
    res.writeHead(status, { ...out, ...extra, 'content-length': Buffer.byteLength(data) });
    res.end(data);
  };
  try {
    const action = q.get('action');
    if (req.method === 'GET') {
      const list = await listPaths(fs, q);
      send(200, null, { 'content-type': 'application/json; charset=utf-8', ...(list.continuation ? { 'x-ms-continuation': list.continuation } : {}) }, list.body);
    } else if (req.method === 'PUT' && h['x-ms-rename-source']) {
      send(201, await rename(fs, name, h));
    } else if (req.method === 'PUT') {
      const folder = q.get('resource') === 'directory' ? { [FOLDER]: 'true' } : {};
      const r = await ok(blob('PUT', fs, name, {}, { 'x-ms-blob-type': 'BlockBlob', ...blobHeaders(h), ...folder, ...pick(h, CONDITIONS) }), 201);
      await ensureParents(fs, name);
      send(201, r);
    } else if (req.method === 'PATCH' && action === 'append') {
      const position = Number(q.get('position'));
      await ok(blob('PUT', fs, name, { blockid: blockId(position), comp: 'block' }, pick(h, ['x-ms-lease-id', 'content-md5']), body), 201);
      if (q.get('flush') === 'true') send(200, await flush(fs, name, position + body.length, h));
      else send(202, null, { 'x-ms-request-server-encrypted': 'false' });
    } else if (req.method === 'PATCH' && action === 'flush') {
      send(200, await flush(fs, name, Number(q.get('position')), h));
    } else if (req.method === 'DELETE') {
      await removeTree(fs, name, h, q.get('recursive') === 'true');
      send(200, null);
    } else {
      throw new DfsError(400, 'UnsupportedOperation', `The stand-in does not perform ${req.method} ${req.url}`);
    }
  } catch (e) {
    if (!(e instanceof DfsError)) console.error(e);
    const status = e.status || 500, code = e.code || 'InternalError';
    send(status, null, { 'x-ms-error-code': code, 'content-type': 'application/json; charset=utf-8' },
      JSON.stringify({ error: { code, message: `${e.message}\nRequestId:${out['x-ms-request-id']}\nTime:${new Date().toISOString()}` } }));
  }
}

// The request passed on to Azurite as it came; a blob written through it also gets its parent directories.
function forward(req, res, fs, name, q) {
  const up = http.request({ host: BLOB.hostname, port: BLOB.port, method: req.method, path: req.url,
    headers: { ...req.headers, host: BLOB.host } }, async (r) => {
    const comp = q.get('comp');
    if (req.method === 'PUT' && name && [201, 202].includes(r.statusCode) && (!comp || comp === 'blocklist')) {
      await ensureParents(fs, name).catch(() => {});
    }
    res.writeHead(r.statusCode, r.rawHeaders);
    r.pipe(res);
  });
  up.on('error', (e) => { res.writeHead(502); res.end(String(e)); });
  req.pipe(up);
}

const server = http.createServer((req, res) => {
  const url = new URL(req.url, 'http://x');
  const [, , fs = '', ...rest] = url.pathname.split('/');
  const name = decodeURIComponent(rest.join('/'));
  const q = url.searchParams;
  const isDfs = (req.method === 'PUT' && name && (['file', 'directory'].includes(q.get('resource')) || req.headers['x-ms-rename-source'])) ||
    (req.method === 'PATCH' && name) ||
    (req.method === 'GET' && !name && q.get('resource') === 'filesystem') ||
    (req.method === 'DELETE' && name && (q.has('recursive') || /Storage\.Files\.DataLake/.test(req.headers['user-agent'] || '')));
  if (process.env.DATALAKE_DEBUG) console.log(isDfs ? 'dfs ' : 'blob', req.method, req.url);
  if (isDfs) dfs(req, res, decodeURIComponent(fs), name, q);
  else forward(req, res, decodeURIComponent(fs), name, q);
});
server.listen(PORT, '127.0.0.1', () => {
  console.log(`datalake stand-in ready on http://127.0.0.1:${server.address().port} (blob ${BLOB.origin}, account ${ACCOUNT})`);
});
