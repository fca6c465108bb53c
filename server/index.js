// The game's server: parse-server on a local PostgreSQL database, listening on loopback only.
// The app id is the one the game's client sends (ParseRestGameServerApi.ApplicationId).
const express = require('express');
const crypto = require('crypto');
const { ParseServer } = require('parse-server');

const port = Number(process.env.PARSE_PORT || 1337);
const pgPort = Number(process.env.PGPORT || 54329);
const serverURL = `http://127.0.0.1:${port}/parse`;

async function main() {
  const server = new ParseServer({
    appId: 'YOUR_PARSE_APPLICATION_ID',
    masterKey: process.env.PARSE_MASTER_KEY || crypto.randomBytes(24).toString('hex'),
    databaseURI: process.env.DATABASE_URI || `postgres://postgres@127.0.0.1:${pgPort}/parse`,
    serverURL,
    // The client creates its own classes (Ratings, Achievements, SocialIds) and user fields.
    allowClientClassCreation: true,
  });
  await server.start();
  const app = express();
  app.use('/parse', server.app);
  app.listen(port, '127.0.0.1', () => console.log(`parse-server running on ${serverURL}`));
}

main().catch((e) => { console.error(e); process.exit(1); });
