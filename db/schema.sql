-- Schema of the system's own database (IXTEREN.Dados), PostgreSQL 15.
-- Tables and routines only: no rows. It can be loaded again over itself.
-- Names are written unquoted, so PostgreSQL keeps them in lower case; the code calls them
-- unquoted too, and reads columns by name without regard to case. Routines return dates as
-- timestamp (midnight), which Npgsql reads as DateTime (a date column would come as DateOnly).

-- IOC rates, in percent (0.38 means 0.38%). Rows are read in IOCID order, and the code takes
-- the first row whose period contains the date.
CREATE TABLE IF NOT EXISTS ALIQUOTAIOC (
	IOCID       serial PRIMARY KEY,
	IOCDTINI    date NOT NULL,
	IOCDTFIM    date NOT NULL,
	IOCFISFLAT  numeric NOT NULL DEFAULT 0,
	IOCFISDIA   numeric NOT NULL DEFAULT 0,
	IOCFISANO   numeric NOT NULL DEFAULT 0,
	IOCJURFLAT  numeric NOT NULL DEFAULT 0,
	IOCJURDIA   numeric NOT NULL DEFAULT 0,
	IOCJURANO   numeric NOT NULL DEFAULT 0,
	IOCALQIOCRD numeric NOT NULL DEFAULT 0,
	IOCLMTRED   numeric NOT NULL DEFAULT 0
);

-- Quote of a currency or index code (e.g. the Selic) on a date.
CREATE TABLE IF NOT EXISTS COTACAO (
	COTMOEDA text NOT NULL,
	COTDATA  date NOT NULL,
	COTVALOR numeric NOT NULL,
	PRIMARY KEY (COTMOEDA, COTDATA)
);

-- Holidays by place code (praça). An empty or null praça is a holiday everywhere.
CREATE TABLE IF NOT EXISTS FERIADO (
	FERDATA  date NOT NULL,
	FERPRACA text
);
CREATE UNIQUE INDEX IF NOT EXISTS FERIADO_DATA_PRACA ON FERIADO (FERDATA, coalesce(FERPRACA, ''));

-- All IOC rate rows, in table order.
DROP FUNCTION IF EXISTS JD_SP_ALIQUOTAIOC_CONSULTAR();
CREATE FUNCTION JD_SP_ALIQUOTAIOC_CONSULTAR()
RETURNS TABLE (
	IOCDTINI timestamp, IOCDTFIM timestamp,
	IOCFISFLAT numeric, IOCFISDIA numeric, IOCFISANO numeric,
	IOCJURFLAT numeric, IOCJURDIA numeric, IOCJURANO numeric,
	IOCALQIOCRD numeric, IOCLMTRED numeric)
LANGUAGE sql STABLE AS $$
	SELECT a.IOCDTINI::timestamp, a.IOCDTFIM::timestamp, a.IOCFISFLAT, a.IOCFISDIA, a.IOCFISANO,
	       a.IOCJURFLAT, a.IOCJURDIA, a.IOCJURANO, a.IOCALQIOCRD, a.IOCLMTRED
	FROM ALIQUOTAIOC a
	ORDER BY a.IOCID
$$;

-- Quote of p_moeda on the date of p_data (time ignored), written to p_cotacao; 0 when there is
-- none. p_modo is accepted for the callers' signature (CalcSelic passes 1 for the base date and
-- 2 for the reference date) and does not change the lookup.
DROP PROCEDURE IF EXISTS JD_SP_COTACAO_CONSULTAR;
CREATE PROCEDURE JD_SP_COTACAO_CONSULTAR(
	p_modo integer, p_moeda text, p_data timestamp, INOUT p_cotacao double precision)
LANGUAGE plpgsql AS $$
BEGIN
	SELECT c.COTVALOR INTO p_cotacao
	FROM COTACAO c
	WHERE c.COTMOEDA = p_moeda AND c.COTDATA = p_data::date;
	p_cotacao := coalesce(p_cotacao, 0);
END
$$;

-- Holidays that apply to p_praca: its own and those of every place. FERPRACA comes back as ''
-- for the latter. An empty or null p_praca gives only those of every place.
DROP FUNCTION IF EXISTS JD_SP_FERIADO_CONSULTAR;
CREATE FUNCTION JD_SP_FERIADO_CONSULTAR(p_praca text)
RETURNS TABLE (FERDATA timestamp, FERPRACA text)
LANGUAGE sql STABLE AS $$
	SELECT f.FERDATA::timestamp, coalesce(f.FERPRACA, '')
	FROM FERIADO f
	WHERE coalesce(f.FERPRACA, '') = '' OR f.FERPRACA = p_praca
	ORDER BY f.FERDATA
$$;
